namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Label tag enumeration.
    /// </summary>    
    public enum LabelTag
    {
        /// <summary>
        /// None.
        /// </summary>
        None,

        /// <summary>
        /// H1 item.
        /// </summary>
        H1,

        /// <summary>
        /// H2 item.
        /// </summary>
        H2,

        /// <summary>
        /// H3 item.
        /// </summary>
        H3,

        /// <summary>
        /// H4 item.
        /// </summary>
        H4,

        /// <summary>
        /// H5 item.
        /// </summary>
        H5,

        /// <summary>
        /// H6 item.
        /// </summary>
        H6,

        /// <summary>
        /// Label item.
        /// </summary>
        Label,

        /// <summary>
        /// Span item.
        /// </summary>
        Span,

        /// <summary>
        /// Paragraph item.
        /// </summary>
        P,

        /// <summary>
        /// Li item.
        /// </summary>
        Li
    }

    /// <summary>
    /// Attribute property enumeration.
    /// </summary>    
    public enum AttributeProperty
    {
        /// <summary>
        /// Friendly name.
        /// </summary>
        FriendlyName = 0,

        /// <summary>
        /// Group name.
        /// </summary>
        Group
    }

    /// <summary>
    /// Render Id method enumeration.
    /// </summary>
    public enum RenderIdMethodTypes
    {
        /// <summary>
        /// No Id.
        /// </summary>
        None,

        /// <summary>
        /// Client Id.
        /// </summary>
        ClientId,

        /// <summary>
        /// Server Id.
        /// </summary>
        ServerId
    }

    /// <summary>
    /// Content Delivery Network Area enumeration.
    /// </summary>
    public enum CdnArea
    {
        /// <summary>
        /// Site Content Delivery Network.
        /// </summary>
        SiteCDN,

        /// <summary>
        /// Content Delivery Network for Catalog Items.
        /// </summary>
        CatalogCDN,

        /// <summary>
        /// Content Delivery Network for Marketing.
        /// </summary>
        MarketingCDN,

        /// <summary>
        /// Contnent Delivery Network for Scripts.
        /// </summary>
        ScriptCDN,

        /// <summary>
        /// Content Delivery Network for Cascading Style Sheets.
        /// </summary>
        CssCDN
    }
}
