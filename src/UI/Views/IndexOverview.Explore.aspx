<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.ExploreModel, Jalrelix.EPiServer]]" %>
<html><head><title>Index explorer</title>
<%= ClientScript.GetCssIncludes(typeof(IndexDocument), "Jalrelix.EPiServer.UI.Styles.jalrelix.css") %>
<%= ClientScript.GetJavascriptIncludes(typeof(IndexDocument), "Jalrelix.EPiServer.UI.Scripts.overview.js") %>
</head><body class="jalrelix">
<h1>Index explorer</h1>
<p><%= Html.ActionLink("Overview", "Index") %></p>
<form method="get" action="<%= Url.Action("Explore") %>">
    <input name="query" value="<%= Html.Encode(Model.Query) %>" />
    <input type="hidden" name="types" value="<%= Html.Encode(Model.TypesRouteValue) %>" />
    <input type="submit" value="Search" />
</form>
<ul class="types">
<% foreach (var type in Model.Types) { %>
    <li class="<%= type.Selected ? "selected" : "" %>"><a href="<%= type.FilterUrl %>" title="<%= Html.Encode(type.FullName) %>"><%= Html.Encode(type.ShortName) %></a> (<%= type.Count %>)</li>
<% } %>
</ul>
<p><%= Model.Pager.TotalItemsCount %> hits</p>
<% foreach (var hit in Model.Hits) { %>
    <div class="hit">
        <h3 class="toggle"><%= hit.HitNumber %>. <%= Html.Encode(hit.Headline) %> <span class="type"><%= Html.Encode(hit.DisplayType) %></span> <span class="id"><%= Html.Encode(hit.Id) %></span></h3>
        <pre class="json"><%= hit.Content %></pre>
        <% foreach (var info in hit.ExtendedInformation) { %>
            <p><strong><%= Html.Encode(info.Description) %>:</strong> <%= Html.Encode(info.Content) %></p>
        <% } %>
    </div>
<% } %>
<% Html.Paging("Explore", new RouteValueDictionary { { "query", Model.Query }, { "types", Model.TypesRouteValue } }, Model.Pager); %>
</body></html>
