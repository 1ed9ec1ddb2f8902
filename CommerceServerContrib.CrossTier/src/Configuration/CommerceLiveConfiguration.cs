namespace CommerceServerContrib.CrossTier.Configuration
{
    using System.Configuration;

    /// <summary> Interface for the settings in the commerceLiveWeb config section </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public static class CommerceLiveConfiguration
    {
        private const string PresentationSectionName = "commerceLiveWeb/presentation";

        /// <summary> Gets the presentation settings from the configuration file </summary>
        public static PresentationConfigurationSection Presentation
        {
            get
            {
                return (PresentationConfigurationSection)ConfigurationManager.GetSection(PresentationSectionName);
            }
        }
    }
}
