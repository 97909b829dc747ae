<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.AutocompleteModel, Jalrelix.EPiServer]]" %>
<html><head><title>Autocomplete</title>
<%= ClientScript.GetCssIncludes(typeof(ErrorModel), "Jalrelix.EPiServer.UI.Styles.jalrelix.css") %>
</head><body class="jalrelix">
<h1>Autocomplete</h1>
<p class="nav"><%= Html.ActionLink("Best bets", "BestBets") %> · <%= Html.ActionLink("Autocomplete", "Autocomplete") %> · <%= Html.ActionLink("Spelling suggestions", "SpellCheck") %> · <%= Html.ActionLink("Related queries", "RelatedQueries") %></p>
<table>
    <tr><th>Phrase</th><th>Priority</th><th></th></tr>
    <% foreach (var entry in Model.AutoCompleteList) { %>
        <tr><td><%= Html.Encode(entry.Query) %></td><td><%= entry.Priority %></td><td><%= Html.ActionLink("Delete", "DeleteAutocomplete", new { autoCompleteId = entry.Id }) %></td></tr>
    <% } %>
</table>
<% Html.Paging("Autocomplete", Model.Pager); %>
<form method="post" action="<%= Url.Action("AddAutocomplete") %>">
    <%= Html.ValidationSummary() %>
    <p>Phrase <%= Html.TextBox("Phrase") %> Priority <%= Html.TextBox("Priority", ViewData["priority"]) %> <input type="submit" value="Add" /></p>
</form>
</body></html>
