<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl`1[[Jalrelix.EPiServer.UI.Models.PagingModel, Jalrelix.EPiServer]]" %>
<p class="paging">
<% for (var page = 1; page <= Model.NumberOfPages; page++) { %>
    <% if (page == Model.CurrentPageNumber) { %><strong><%= page %></strong><% } else { %><a href="<%= Model.CreateUrl(page) %>"><%= page %></a><% } %>
<% } %>
</p>
