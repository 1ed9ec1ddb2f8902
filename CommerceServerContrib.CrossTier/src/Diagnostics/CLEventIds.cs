namespace CommerceServerContrib.CrossTier.Diagnostics
{
    /// <summary> Defines the ids used in Cl tracing. </summary>
    internal static class CLEventIds
    {
        /// <summary> Default id with specific formatting for tracing </summary>
        public const int Default = 1;

        /// <summary> Unhandled web exception </summary>
        public const int UnhandledException = 2;

        /// <summary> Commerce operation execution has failed. </summary>
        public const int OperationRequestFailed = 3;
       
        /// <summary> When attempting to save a rewrite configuration item, we found another item with the same name so we could not save the item.</summary>
        public const int UrlRewriteConfigurationCollision = 4;

        /// <summary> When trying to load the settings from config file, the URL Rewriting section was not found.</summary>
        public const int UrlRewriteConfigurationMissing = 5;

        /// <summary> An exception occurred while loading the URL Rewriting settings.</summary>
        public const int UrlRewriteConfigurationException = 6;
    }
}
