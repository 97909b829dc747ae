<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.BestBetsModel, Jalrelix.EPiServer]]" %>
<html><head><title>Best bets</title>
<%= ClientScript.GetCssIncludes(Model.EmbeddedCssResources) %>
<%= ClientScript.GetCssIncludes(typeof(ErrorModel), "Jalrelix.EPiServer.UI.Styles.jalrelix.css") %>
<%= ClientScript.GetJavascriptIncludes(Model.EmbeddedJavascriptResources) %>
</head><body class="jalrelix">
<h1>Best bets</h1>
<p class="nav"><%= Html.ActionLink("Best bets", "BestBets") %> · <%= Html.ActionLink("Autocomplete", "Autocomplete") %> · <%= Html.ActionLink("Spelling suggestions", "SpellCheck") %> · <%= Html.ActionLink("Related queries", "RelatedQueries") %></p>
<table>
    <tr><th>Phrase</th><th>Target</th><th>Added</th><th></th></tr>
    <% foreach (var bestBet in Model.BestBets) { %>
        <tr><td><%= Html.Encode(bestBet.Phrases) %></td><td><%= Html.Encode(bestBet.TargetDescription) %></td><td><%= bestBet.DateAdded.ToString("yyyy-MM-dd HH:mm") %></td>
            <td><%= Html.ActionLink("Delete", "DeleteBestBet", new { bestBetId = bestBet.Id }) %></td></tr>
    <% } %>
</table>
<% Html.Paging("BestBets", Model.Pager); %>
<form method="post" action="<%= Url.Action("AddBestBet") %>">
    <%= Html.ValidationSummary() %>
    <p>Phrase <%= Html.TextBox("Phrase") %>
    Target <select name="target" onchange="if (window[this.value]) window[this.value](this.form);">
        <% foreach (var target in Model.Targets) { %><option value="<%= Html.Encode(target.Value) %>"><%= Html.Encode(target.Text) %></option><% } %>
    </select>
    <%= Html.Hidden("BestbetTargetType") %> <%= Html.TextBox("BestbetTargetValue") %>
    <input type="submit" value="Add" /></p>
</form>
<script type="text/javascript">var target = document.forms[0].target; if (target.value && window[target.value]) window[target.value](target.form);</script>
</body></html>
