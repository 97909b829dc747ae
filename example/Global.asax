<%@ Application Inherits="Jalrelix.Example.Global" Language="C#" %>
