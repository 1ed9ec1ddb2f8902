<%@ Page Language="C#" %>
<%-- Password reset: CommerceMembershipProvider.ResetPassword sets a generated password and shows it. --%>
<script runat="server">
    string message;

    void Page_Load(object sender, EventArgs e)
    {
        if (Request.HttpMethod == "POST")
        {
            try
            {
                var provider = (CommerceServerContrib.Web.CommerceMembershipProvider)Membership.Provider;
                message = "Your new password: " + provider.ResetPassword(Request.Form["email"], null, null);
            }
            catch (MembershipPasswordException ex)
            {
                message = ex.Message;
            }
        }
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Reset password</title></head>
<body>
  <h1>Reset password</h1>
  <p id="message"><%= Server.HtmlEncode(message ?? "") %></p>
  <form method="post">
    <label>E-mail <input name="email" type="email" /></label>
    <button type="submit">Reset password</button>
  </form>
  <p><a href="SignIn.aspx">Sign in</a> | <a href="Default.aspx">Home</a></p>
</body>
</html>
