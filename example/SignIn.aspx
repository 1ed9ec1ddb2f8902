<%@ Page Language="C#" %>
<%-- Sign-in: IAuthenticationProvider.ValidateUser, then SignIn (forms and registered-user cookies); then on
     to ReturnUrl through SiteContext.RedirectTo, which refuses hosts outside the DomainWhiteList with a 404. --%>
<script runat="server">
    string message;

    void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod == "POST")
        {
            string email = Request.Form["email"];
            string userId;
            IAuthenticationProvider authentication = PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>();
            if (authentication.ValidateUser(out userId, email, Request.Form["password"])
                && authentication.SignIn(userId, email, email, Request.Form["password"], Request.Form["rememberMe"] == "on"))
            {
                PresentationServiceLocator.Current.SiteContext.RedirectTo(Request.QueryString["ReturnUrl"] ?? "~/Default.aspx", true);
                return;
            }

            message = "The e-mail or password is not right.";
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Sign in</title></head>
<body>
  <h1>Sign in</h1>
  <p id="message"><%= Server.HtmlEncode(message ?? "") %></p>
  <form method="post">
    <label>E-mail <input name="email" type="email" /></label>
    <label>Password <input name="password" type="password" /></label>
    <label><input name="rememberMe" type="checkbox" /> Remember me</label>
    <button type="submit">Sign in</button>
  </form>
  <p><a href="SignUp.aspx">Sign up</a> | <a href="ResetPassword.aspx">Forgot your password?</a> | <a href="Default.aspx">Home</a></p>
</body>
</html>
