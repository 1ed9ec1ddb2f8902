<?xml version="1.0" encoding="utf-8"?>
<!-- Checks the way through checkout before it shows the basket (extension object "html"). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:html="urn:html" exclude-result-prefixes="html">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Basket">
    <xsl:value-of select="html:EnsureCheckoutAuthentication(@empty = 'true', @shipping = 'true', @billing = 'true')" />
    <p class="basket">Your basket is ready for checkout.</p>
  </xsl:template>
</xsl:stylesheet>
