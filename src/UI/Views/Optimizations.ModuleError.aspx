<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[Jalrelix.EPiServer.UI.Models.ErrorModel, Jalrelix.EPiServer]]" %>
<html><head><title><%= Html.Encode(Model.Header) %></title></head><body class="jalrelix">
<h1><%= Html.Encode(Model.Header) %></h1>
<%= Model.Description %>
<div class="details"><%= Model.Details %></div>
</body></html>
