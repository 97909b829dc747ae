<%@ Page Language="C#" %>
<%@ Import Namespace="EPiServer.Shell.Navigation" %>
<%@ Import Namespace="Jalrelix.Example" %>
<html><body>
<p><%= User.Identity.IsAuthenticated ? "Signed in as " + Server.HtmlEncode(User.Identity.Name) + " (<a href=\"Login.aspx?signout=1\">sign out</a>)" : "<a href=\"Login.aspx\">Sign in</a>" %>
 · <a href="Search.aspx">Search</a></p>
<ul id="menu">
<% foreach (var item in Global.Container.GetExportedValues<IMenuProvider>().SelectMany(x => x.GetMenuItems()).OrderBy(x => x.SortIndex)) { %>
    <li><%= item.Url == null ? Server.HtmlEncode(item.Text) : "<a href=\"" + item.Url + "\">" + Server.HtmlEncode(item.Text) + "</a>" %></li>
<% } %>
</ul>
</body></html>
