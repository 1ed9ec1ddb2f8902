namespace CommerceServerContrib.CrossTier
{
    /// <summary> Specifies if a property is originating from a config file </summary>
    public interface IConfigurationMappedItem
    {
        /// <summary> The property that was set </summary>
        bool IsMappedToConfiguration { get; }
    }
}
