<%@ Page Language="C#" %>
<%@ Register TagPrefix="cl" Namespace="CommerceServerContrib.Web" Assembly="CommerceServerContrib.Web" %>
<%-- The library's controls: CDN style, script and image tags, the CDN script manager, the build number, the
     login status and shopper name of the signed-in user, and a view that uses the XSLT extension object "html". --%>
<!DOCTYPE html>
<html>
<head>
  <title>Controls</title>
  <cl:CommerceLiveCssControl ID="css" runat="server" RelativeUrl="site.css" Media="screen" />
</head>
<body>
<form id="form1" runat="server">
  <cl:CommerceLiveScriptManager ID="scripts" runat="server">
    <Scripts><asp:ScriptReference Path="~/menu.js" /></Scripts>
  </cl:CommerceLiveScriptManager>
  <cl:CommerceLiveScriptControl ID="script" runat="server" RelativeUrl="/site.js" />
  <p><cl:CommerceLiveImageControl ID="logo" runat="server" RelativeUrl="logo.png" CssClass="logo" />
     <cl:CommerceLiveImageControl ID="bike" runat="server" RelativeUrl="roadbike.jpg" CdnArea="CatalogCDN" /></p>
  <p id="status"><cl:CommerceLiveShopperName ID="shopper" runat="server" WelcomeText="Hello, {0}!" />
     <cl:CommerceLiveLoginStatus ID="login" runat="server" LoginText="Sign in" LogoutText="Sign out" /></p>
  <%= RenderHelper.Transform("~/Views/HtmlFunctions.xslt",
        "<Item><Name>Tom &amp; Jerry's &lt;Bike&gt;</Name><Price>1234.5</Price>"
        + "<Description>&lt;b&gt;Fast&lt;/b&gt;&lt;script&gt;alert(1)&lt;/script&gt;</Description></Item>") %>
  <p><cl:BuildNumberControlLabel ID="build" runat="server" RenderTag="Span" CssClass="build" /></p>
  <p><a href="Default.aspx">Home</a></p>
</form>
</body>
</html>
