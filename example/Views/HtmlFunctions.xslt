<?xml version="1.0" encoding="utf-8"?>
<!-- Shows an item through the extension object "html" (CommerceServerContrib.Web.Html, registered in web.config). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:html="urn:html" exclude-result-prefixes="html">
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:template match="/Item">
    <div class="html-functions">
      <h2 class="name"><xsl:value-of select="html:HtmlEncode(Name)" disable-output-escaping="yes" /></h2>
      <p class="price"><xsl:value-of select="html:PrintMoney(Price, 'en-US')" /></p>
      <p class="site-price"><xsl:value-of select="html:PrintMoney(Price)" /></p>
      <div class="description"><xsl:value-of select="html:GetSafeHtmlFragment(Description)" disable-output-escaping="yes" /></div>
      <a class="sort" href="{html:SetAndReturnNewUrl('sort', 'Price')}">Sort by price</a>
      <a class="search" href="Catalog.aspx?q={html:UrlEncode(Name)}">Search</a>
      <xsl:value-of select="html:CdnScript('js/item.js')" disable-output-escaping="yes" />
      <a class="base" href="{html:GetBaseUrl()}">All pages</a>
      <a class="moved" href="{html:SwitchUrlHost('http://old.example.com:8080/Item.aspx', 'http://new.example.com')}">Moved</a>
      <script type="text/javascript">var itemName = '<xsl:value-of select="html:JavaScriptEncode(Name)" />';</script>
    </div>
  </xsl:template>
</xsl:stylesheet>
