/*
 * Site settings: web settings are the appSettings of web.config; grouped settings (CheckoutSteps,
 * DomainWhiteList, QueryKeyList, FriendlyUrls, ...) come from SiteSettings.config in the site root,
 * read once. Format:
 *   <siteSettings>
 *     <group id="CheckoutSteps">              (optional siteId="..."; a group without one serves every site)
 *       <setting key="Step1" value="/Checkout/Shipping.aspx"/>
 *     </group>
 *   </siteSettings>
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Reads the site settings from web.config and SiteSettings.config.
    /// </summary>
    public class SiteSettingsProvider : ISiteSettingsProvider
    {
        private const string SiteSettingsFileName = "SiteSettings.config";
        private const string FriendlyUrlsGroup = "FriendlyUrls";

        private static readonly Lazy<XElement> _settings = new Lazy<XElement>(Load);

        public string GetSiteSetting(string key, string groupId)
        {
            return GetSiteSetting(key, StringConstants.RootSiteId, groupId);
        }

        public string GetSiteSetting(string key, string siteId, string groupId)
        {
            SiteSettingsResponse setting = GetSiteSettings(siteId, groupId).FirstOrDefault(s => string.Equals(s.Key, key, StringComparison.OrdinalIgnoreCase));
            return setting == null ? null : setting.Value;
        }

        public List<SiteSettingsResponse> GetSiteSettings(string groupId)
        {
            return GetSiteSettings(StringConstants.RootSiteId, groupId);
        }

        public List<SiteSettingsResponse> GetSiteSettings(string siteId, string groupId)
        {
            return _settings.Value.Elements("group")
                .Where(g => string.Equals((string)g.Attribute("id"), groupId, StringComparison.OrdinalIgnoreCase)
                    && ((string)g.Attribute("siteId") == null || string.Equals((string)g.Attribute("siteId"), siteId, StringComparison.OrdinalIgnoreCase)))
                .Elements("setting")
                .Select(s => new SiteSettingsResponse { Key = (string)s.Attribute("key"), Value = (string)s.Attribute("value") })
                .ToList();
        }

        public string GetFromWebSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public string GetFromWebSetting(string key, string siteId)
        {
            return GetFromWebSetting(key);
        }

        public bool HasSiteSetting(string key, string groupId, string siteId)
        {
            return GetSiteSettings(siteId, groupId).Any(s => string.Equals(s.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public bool HasSiteSetting(string key, string groupId)
        {
            return HasSiteSetting(key, groupId, StringConstants.RootSiteId);
        }

        /// <summary>
        /// Returns the physical URL the FriendlyUrls group gives for the friendly URL, else the URL unchanged.
        /// </summary>
        public string ConvertFriendlyToPhysicalUrl(string friendlyUrl)
        {
            return GetSiteSetting(friendlyUrl, FriendlyUrlsGroup) ?? friendlyUrl;
        }

        private static XElement Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SiteSettingsFileName);
            return File.Exists(path) ? XDocument.Load(path).Root : new XElement("siteSettings");
        }
    }
}
