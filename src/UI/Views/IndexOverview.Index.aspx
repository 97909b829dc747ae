<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.IndexOverviewModel, Jalrelix.EPiServer]]" %>
<html><head><title>Index overview</title>
<%= ClientScript.GetCssIncludes(Model.EmbeddedCssResources) %>
<%= ClientScript.GetJavascriptIncludes(Model.EmbeddedJavascriptResources) %>
</head><body class="jalrelix">
<h1>Index <%= Html.Encode(Model.IndexName) %></h1>
<p><%= Model.TotalNumberOfDocuments %> documents · <%= Html.ActionLink("Explore the index", "Explore") %></p>
<% foreach (var part in Model.Parts) { %>
    <div class="part"><% Html.RenderAction(part.ActionName, part.ControllerName); %></div>
<% } %>
</body></html>
