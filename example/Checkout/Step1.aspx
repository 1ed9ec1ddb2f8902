<%@ Page Language="C#" %>
<%-- First checkout step: the checkout-flow module has issued the checkout-flow cookie before this page runs. --%>
<!DOCTYPE html>
<html>
<head><title>Checkout: shipping</title></head>
<body>
  <h1>Checkout, step 1: shipping</h1>
  <p>Checkout flow: <code id="flow"><%= Server.HtmlEncode(UserCookieHelper.GetCheckoutFlowId() ?? "") %></code></p>
  <p><a href="Step2.aspx">Place the order</a></p>
</body>
</html>
