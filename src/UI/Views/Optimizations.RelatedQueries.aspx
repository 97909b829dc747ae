<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.RelatedQueriesModel, Jalrelix.EPiServer]]" %>
<html><head><title>Related queries</title>
<%= ClientScript.GetCssIncludes(typeof(ErrorModel), "Jalrelix.EPiServer.UI.Styles.jalrelix.css") %>
</head><body class="jalrelix">
<h1>Related queries</h1>
<p class="nav"><%= Html.ActionLink("Best bets", "BestBets") %> · <%= Html.ActionLink("Autocomplete", "Autocomplete") %> · <%= Html.ActionLink("Spelling suggestions", "SpellCheck") %> · <%= Html.ActionLink("Related queries", "RelatedQueries") %></p>
<table>
    <tr><th>Phrase</th><th>Suggestion</th><th>Priority</th><th></th></tr>
    <% foreach (var entry in Model.DidYouMeanSuggestions) { %>
        <tr><td><%= Html.Encode(entry.Query) %></td><td><%= Html.Encode(entry.Suggestion) %></td><td><%= entry.Priority %></td><td><%= Html.ActionLink("Delete", "DeleteRelatedQuery", new { didYouMeanId = entry.Id }) %></td></tr>
    <% } %>
</table>
<% Html.Paging("RelatedQueries", Model.Pager); %>
<form method="post" action="<%= Url.Action("AddRelatedQuery") %>">
    <%= Html.ValidationSummary() %>
    <p>Phrase <%= Html.TextBox("Phrase") %> Suggestion <%= Html.TextBox("Suggestion") %> Priority <%= Html.TextBox("Priority", ViewData["priority"]) %> <input type="submit" value="Add" /></p>
</form>
</body></html>
