<%@ Page Language="C#" %>
<%-- Order review (?basket=empty for an empty basket): its view sends visitors who did not come through checkout
     on to the cart or the sign-in page (html:EnsureCheckoutAuthentication). --%>
<!DOCTYPE html>
<html>
<head><title>Checkout: review</title></head>
<body>
  <h1>Checkout: review your order</h1>
  <%= RenderHelper.Transform("~/Views/CheckoutGuard.xslt",
        "<Basket empty=\"" + (Request.QueryString["basket"] == "empty" ? "true" : "false") + "\" shipping=\"false\" billing=\"false\" />") %>
  <p><a href="Step1.aspx">Go on to shipping</a></p>
</body>
</html>
