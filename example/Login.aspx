<%@ Page Language="C#" %>
<%-- Sign-in stand-in: checks the credentials in web.config. --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod == "POST" && FormsAuthentication.Authenticate(Request.Form["user"], Request.Form["password"]))
            FormsAuthentication.RedirectFromLoginPage(Request.Form["user"], false);
        if (Request.QueryString["signout"] != null)
        {
            FormsAuthentication.SignOut();
            Response.Redirect("~/Default.aspx");
        }
    }
</script>
<html><body>
<form method="post">
    <p>User <input name="user" /> Password <input name="password" type="password" /> <input type="submit" value="Sign in" /></p>
    <p><%= Request.HttpMethod == "POST" ? "Wrong user or password." : "" %></p>
</form>
</body></html>
