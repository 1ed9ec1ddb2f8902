<?xml version="1.0" encoding="utf-8"?>
<!-- Lists the catalog items of a response (<Root> holds the entity list and any errors). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:imageManager="urn:imageManager" exclude-result-prefixes="imageManager">
  <xsl:import href="~/Views/Common.xslt" />
  <xsl:output method="html" omit-xml-declaration="yes" />
  <xsl:param name="title" />
  <xsl:param name="_brandName" />
  <xsl:template match="/Root">
    <div class="catalog-items xslt">
      <h2><xsl:value-of select="$title" /> (<xsl:value-of select="$_brandName" />)</h2>
      <ul>
        <xsl:for-each select="ArrayOfCommerceEntity/CommerceEntity">
          <li>
            <img src="{imageManager:GetFirstCatalogImagePath(string(Properties/Property[Name = 'Image']/Value), 's')}" alt="" />
            <span class="name"><xsl:call-template name="property"><xsl:with-param name="name">Name</xsl:with-param></xsl:call-template></span>
            <span class="price"><xsl:call-template name="property"><xsl:with-param name="name">Price</xsl:with-param></xsl:call-template></span>
          </li>
        </xsl:for-each>
      </ul>
      <xsl:for-each select="ArrayOfServiceAdapterErrorInfo/ServiceAdapterErrorInfo">
        <p class="error"><xsl:value-of select="Message" /></p>
      </xsl:for-each>
    </div>
  </xsl:template>
</xsl:stylesheet>
