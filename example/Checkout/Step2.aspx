<%@ Page Language="C#" %>
<%-- Last checkout step: the checkout-flow module drops the checkout-flow cookie after this page. --%>
<!DOCTYPE html>
<html>
<head><title>Checkout: confirmation</title></head>
<body>
  <h1>Checkout, step 2: order placed</h1>
  <p>Checkout flow: <code id="flow"><%= Server.HtmlEncode(UserCookieHelper.GetCheckoutFlowId() ?? "") %></code></p>
  <p><a href="../Default.aspx">Home</a></p>
</body>
</html>
