namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Class for cache constants. </summary>
    public static class CacheConstants
    {
        /// <summary> Catalog cache </summary>
        public const string CatalogCache = "Catalog";

        /// <summary> Disk file cache </summary>
        public const string DiskFileCache = "DiskFileCache";

        /// <summary> Entity definition cache </summary>
        public const string EntityDefinitionCache = "EntityDefinitionCache";

        /// <summary> Request template cache </summary>
        public const string RequestTemplateCache = "RequestTemplateCache";

        /// <summary> Resource cache </summary>
        public const string ResourceCache = "ResourceCache";

        /// <summary> Webp art output cache </summary>
        public const string WebPartOutputCache = "WebPartOutputCache";

        /// <summary> Compiled XSL transform cache </summary>
        public const string XslCompiledTransform = "XslCompiledTransform";

        /// <summary> Sharepoint page properties cache </summary>
        public const string SharePointPagePropertiesCache = "SharePointPageProperties";
    }
}
