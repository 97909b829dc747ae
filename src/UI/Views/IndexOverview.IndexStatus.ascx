<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl`1[[Jalrelix.EPiServer.UI.Models.IndexStatusModel, Jalrelix.EPiServer]]" %>
<h2 class="toggle">Status</h2>
<table class="status">
    <tr><th>Type</th><th>Documents</th></tr>
    <% foreach (var type in Model.TypeCounts) { %>
        <tr><td><%= Html.Encode(type.Item1) %></td><td><%= type.Item2 %></td></tr>
    <% } %>
    <tr><th>Total</th><th><%= Model.TotalNumberOfDocuments %></th></tr>
</table>
