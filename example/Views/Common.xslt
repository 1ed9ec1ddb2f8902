<?xml version="1.0" encoding="utf-8"?>
<!-- Templates shared by the views (imported by CatalogItems.xslt). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template name="property">
    <xsl:param name="name" />
    <xsl:value-of select="Properties/Property[Name = $name]/Value" />
  </xsl:template>
</xsl:stylesheet>
