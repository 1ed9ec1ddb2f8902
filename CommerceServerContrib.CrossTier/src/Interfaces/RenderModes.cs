namespace CommerceServerContrib.CrossTier.Interfaces
{
    /// <summary>Lists out the different render modes for web parts to specif output in the results.</summary>
    public enum RenderModes
    {
        /// <summary>Performs general markup rendering. Chooses markup type based off of preferred render type.</summary>
        Auto,

        /// <summary>Performs no markup rendering.</summary>
        None,

        /// <summary>Performs XSLT Rendering.</summary>
        Xslt,

        /// <summary>Performn ASCX rendering.</summary>
        Ascx,
    }
}
