namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;
    using CommerceServerContrib.CrossTier.Entities;

    /// <summary>Provides for access to site configuration settings.</summary>
    public interface ISiteSettingsProvider
    {
        /// <summary>Gets the site settings.</summary>
        /// <param name="key">Setting Key.</param>
        /// <param name="groupId">Group you wish to have the settings from</param>
        /// <returns>Returns the site settings of <c>this</c> type.</returns>
        string GetSiteSetting(string key, string groupId);

        /// <summary>Gets the site settings.</summary>
        /// <param name="key">Setting Key.</param>
        /// <param name="siteId">Site id.</param>
        /// <param name="groupId">Group you wish to have the settings from</param>
        /// <returns>Returns the site settings of <c>this</c> type.</returns>
        string GetSiteSetting(string key, string siteId, string groupId);

        /// <summary>Get site settings based on group id </summary>
        /// <param name="groupId">GroupId to get site settings from.</param>
        /// <returns>List of settings from group.</returns>
        List<SiteSettingsResponse> GetSiteSettings(string groupId);
        
        /// <summary>Get site settings based on group id and site id.  </summary>
        /// <param name="siteId">The site id.</param>
        /// <param name="groupId">Group id.</param>
        /// <returns>List of settings from group.</returns>
        List<SiteSettingsResponse> GetSiteSettings(string siteId, string groupId);

        /// <summary>Gets a setting from web.config. </summary>
        /// <param name="key">Key for setting to get</param>
        /// <returns>Settting value</returns>
        string GetFromWebSetting(string key);

        /// <summary>Gets a setting from web.config based on site id. </summary>
        /// <param name="key">Key for setting to get</param>
        /// <param name="siteId">The site id</param>
        /// <returns>Settting value</returns>
        string GetFromWebSetting(string key, string siteId);

        /// <summary>Determines whether [has site setting] [the specified key].</summary>
        /// <param name="key">The key.</param>
        /// <param name="groupId">The group id.</param>
        /// <param name="siteId">The site id.</param>
        /// <returns>returns if the sitesetting exists</returns>
        bool HasSiteSetting(string key, string groupId, string siteId);

        /// <summary>Determines whether [has site setting] [the specified key].</summary>
        /// <param name="key">The key.</param>
        /// <param name="groupId">The group id.</param>
        /// <returns>returns if the sitesetting exists</returns>
        bool HasSiteSetting(string key, string groupId);

        /// <summary>Converts the friendly URL to the physical URL. </summary>
        /// <param name="friendlyUrl">The friendly URL.</param>
        /// <returns>Returns a physical url.</returns>
        string ConvertFriendlyToPhysicalUrl(string friendlyUrl);
    }
}
