<%@ Page Language="C#" %>
<%-- Sign-up: Membership.CreateUser on the Commerce membership provider. --%>
<script runat="server">
    string message;

    void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod == "POST")
        {
            MembershipCreateStatus status;
            Membership.CreateUser(Request.Form["email"], Request.Form["password"], Request.Form["email"], null, null, true, out status);
            message = status == MembershipCreateStatus.Success ? "Your account was created. Please sign in." : "Sign-up failed: " + status;
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Sign up</title></head>
<body>
  <h1>Sign up</h1>
  <p id="message"><%= Server.HtmlEncode(message ?? "") %></p>
  <form method="post" action="SignUp.aspx">
    <label>E-mail <input name="email" type="email" /></label>
    <label>Password <input name="password" type="password" /></label>
    <button type="submit">Create account</button>
  </form>
  <p><a href="SignIn.aspx">Sign in</a> | <a href="Default.aspx">Home</a></p>
</body>
</html>
