namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> One setting of a site settings group. </summary>
    public class SiteSettingsResponse
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
