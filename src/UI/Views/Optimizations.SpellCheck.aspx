<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.SpellCheckModel, Jalrelix.EPiServer]]" %>
<html><head><title>Spelling suggestions</title>
<%= ClientScript.GetCssIncludes(typeof(ErrorModel), "Jalrelix.EPiServer.UI.Styles.jalrelix.css") %>
</head><body class="jalrelix">
<h1>Spelling suggestions</h1>
<p class="nav"><%= Html.ActionLink("Best bets", "BestBets") %> · <%= Html.ActionLink("Autocomplete", "Autocomplete") %> · <%= Html.ActionLink("Spelling suggestions", "SpellCheck") %> · <%= Html.ActionLink("Related queries", "RelatedQueries") %></p>
<table>
    <tr><th>Suggestion</th><th>Priority</th><th></th></tr>
    <% foreach (var entry in Model.SpellCheckList) { %>
        <tr><td><%= Html.Encode(entry.Suggestion) %></td><td><%= entry.Priority %></td><td><%= Html.ActionLink("Delete", "DeleteSpellCheck", new { spellCheckId = entry.Id }) %></td></tr>
    <% } %>
</table>
<% Html.Paging("SpellCheck", Model.Pager); %>
<form method="post" action="<%= Url.Action("AddSpellCheck") %>">
    <%= Html.ValidationSummary() %>
    <p>Suggestion <%= Html.TextBox("Suggestion") %> Priority <%= Html.TextBox("Priority", ViewData["priority"]) %> <input type="submit" value="Add" /></p>
</form>
</body></html>
