<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.StatisticsModel, Jalrelix.EPiServer]]" %>
<html><head><title>Statistics</title>
<%= ClientScript.GetCssIncludes(Model.EmbeddedCssResources) %>
<script type="text/javascript" src="<%= Model.SocketIoUrl %>"></script>
<script type="text/javascript">
    var jalrelixStatistics = {
        from: "<%= Model.FromDate.ToString("yyyy-MM-dd") %>", to: "<%= Model.ToDate.ToString("yyyy-MM-dd") %>",
        chartDataUrl: "<%= Model.ChartDataUrl %>", topQueriesUrl: "<%= Model.TopQueriesUrl %>",
        zeroHitsQueriesUrl: "<%= Model.ZeroHitsQueriesUrl %>", ipLookupUrl: "<%= Model.IpLookupUrl %>",
        liveUrl: "<%= Model.LiveUrl %>", numberOfLatestQueriesToShow: <%= Model.NumberOfLatestQueriesToShow %>
    };
</script>
<%= ClientScript.GetJavascriptIncludes(Model.EmbeddedJavascriptResources) %>
</head><body class="jalrelix">
<h1>Statistics</h1>
<form method="get" action="<%= Url.Action("Index") %>">
    From <input name="from" value="<%= Model.FromDate.ToString("yyyy-MM-dd") %>" />
    to <input name="to" value="<%= Model.ToDate.ToString("yyyy-MM-dd") %>" />
    <input type="submit" value="Show" />
</form>
<h2>Queries</h2>
<div id="chart" class="chart"></div>
<h2>Top queries</h2>
<div id="topQueries"></div>
<h2>Queries without hits</h2>
<div id="zeroHitsQueries"></div>
<h2>Latest queries</h2>
<table>
    <thead><tr><th>Time</th><th>Query</th><th>Hits</th><th>IP</th><th>Country</th></tr></thead>
    <tbody id="latestQueries">
    <% foreach (var hit in Model.LatestQueries) { %>
        <tr><td><%= hit.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss") %></td><td><%= Html.Encode(hit.Query) %></td><td><%= hit.Hits %></td>
            <td class="ip"><%= Html.Encode(hit.Ip) %></td><td class="country"></td></tr>
    <% } %>
    </tbody>
</table>
</body></html>
