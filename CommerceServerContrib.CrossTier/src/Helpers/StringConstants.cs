namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Class for string constants. </summary>
    public static class StringConstants
    {
        /// <summary> Unique root siteId, that signify cmml </summary>
        public const string RootSiteId = "Root";

        /// <summary> Delimiter for serializing multiple content values to the EM </summary>
        public const char Delimiter = ';';

        /// <summary> Default name for the unity container. </summary>
        public const string DefaultUnityContainerName = "Default";

        /// <summary> Default channel name for image views </summary>
        public const string DefaultChannelName = "DefaultChannel";

        /// <summary> XML Output Type Variable </summary>
        public const string OutputTypeXml = "xml";

        /// <summary> JSON Output Type Variable </summary>
        public const string OutputTypeJson = "json";

        /// <summary> OBJECT Output Type Variable </summary>
        public const string OutputTypeObject = "object";

        /// <summary>Constant to specify that a culture doesn't apply.</summary>
        public const string SiteSettingDefaultCultureName = "*";

        /// <summary> Domain name key in request context </summary>
        public const string RequestContextDomainNameKey = "DomainName";

        /// <summary> Site id key </summary>
        public const string RequestContextSiteIdKey = "SiteId";

        /// <summary> Brand key for request context </summary>
        public const string RequestContextBrandKey = "Brand";

        /// <summary> User context key </summary>
        public const string RequestContextUserContextKey = "UserContext";

        /// <summary> Template argument separator </summary>
        public const string RequestTemplateArgumentSeparator = "_";

        /// <summary> Template argumentr type Option </summary>
        public const string RequestTemplateParamTypeOption = "Option";

        /// <summary> Template argument type PropertiesToSet </summary>
        public const string RequestTemplateParamTypePropertiesToSet = "PropertiesToSet";

        /// <summary> Template argument type Search </summary>
        public const string RequestTemplateParamTypeSearch = "Search";

        /// <summary> Template argument type Sort </summary>
        public const string RequestTemplateParamTypeSort = "Sort";
        
        /// <summary> XML root node constant </summary>
        public const string XmlRootNodeName = "Root";

        /// <summary> Start tag for elements for raw xml render type </summary>
        public const string XmlElementStartOpen = "<";

        /// <summary> End tag for elements for raw xml render type </summary>
        public const string XmlElementStartClose = ">";

        /// <summary> End tag for elements for raw xml render type </summary>
        public const string XmlElementEndOpen = "</";

        /// <summary> End tag for elements for raw xml render type </summary>
        public const string XmlElementEndClose = ">";
    }
}
