<%@ Page Language="C#" %>
<%-- Home: who is signed in (SiteContext.User, read from the registered-user cookie) and the brand's texts. --%>
<% ICommerceContext site = PresentationServiceLocator.Current.SiteContext;
   string cookieName = PresentationServiceLocator.Current.BrandContext.UserSecurityManagement.RegisteredUser.SecureCookieName;
   HttpCookie cookie = Request.Cookies[cookieName]; %>
<!DOCTYPE html>
<html>
<head><title>Example store</title></head>
<body>
  <h1><%= Server.HtmlEncode(ResourceHelper.GetCommerceLive("Welcome")) %></h1>
  <% if (site.IsUserAuthenticated) { %>
  <p id="user"><%= Server.HtmlEncode(string.Format(ResourceHelper.GetCommerceLive("SignedInAs"), site.User.Name)) %></p>
  <p>Your <%= cookieName %> cookie (encrypted): <code id="cookie"><%= cookie == null ? "" : Server.HtmlEncode(cookie.Value) %></code></p>
  <% } else { %>
  <p id="user"><%= Server.HtmlEncode(ResourceHelper.GetCommerceLive("NotSignedIn")) %></p>
  <% } %>
  <ul>
    <li><a href="SignUp.aspx">Sign up</a></li>
    <li><a href="SignIn.aspx">Sign in</a></li>
    <li><a href="SignOut.aspx">Sign out</a></li>
    <li><a href="ResetPassword.aspx">Reset password</a></li>
    <li><a href="Checkout/Step1.aspx">Checkout</a></li>
  </ul>
</body>
</html>
