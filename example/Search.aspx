<%@ Page Language="C#" %>
<%@ Import Namespace="Newtonsoft.Json.Linq" %>
<%@ Import Namespace="Jalrelix.Api" %>
<%@ Import Namespace="Jalrelix.Api.Querying" %>
<%@ Import Namespace="Jalrelix.Api.Querying.Queries" %>
<%@ Import Namespace="Jalrelix.EPiServer" %>
<html><body>
<form method="get"><input name="q" value="<%= Server.HtmlEncode(Request.QueryString["q"]) %>" /> <input type="submit" value="Search" /></form>
<% if (!string.IsNullOrEmpty(Request.QueryString["q"])) {
       var result = new Search<JObject, IQuery>(EPiSearchClient.Instance.Search<JObject>(),
               x => x.RequestBody.Query = new QueryStringQuery(Request.QueryString["q"]))
           .ApplyBestBets()
           .GetResult(); %>
<p><%= result.TotalMatching %> hits</p>
<ol id="hits">
<% foreach (var hit in result.Hits) { %>
    <li><%= Server.HtmlEncode(hit.Type + "/" + hit.Id + ": " + hit.Document["Title"]) %></li>
<% } %>
</ol>
<% } %>
</body></html>
