/*
 * The settings of one brand, built from its configuration element. MergeWith fills the parts that
 * the brand's element leaves unset from the default brand, and adds the default brand's encryption
 * providers that the brand does not name itself.
 */
using System.Collections.Generic;
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> A brand: its name and settings. </summary>
    public class Brand : IConfigurationMappedItem
    {
        public Brand(BaseBrandElement element)
        {
            Name = element.Name;
            IsMappedToConfiguration = element.IsMappedToXml;
            SecurePageSettings = new SecurePageSettings(element.SecurePages);
            EncryptionProviders = new EncryptionProviderDictionary(element.EncryptionKeys);
            UserSecurityManagement = new UserSecurityManagement(element.UserSecurityManagement);
            ExceptionHandling = new ExceptionHandling(element.ExceptionHandling);
        }

        public string Name { get; private set; }

        public bool IsMappedToConfiguration { get; private set; }

        public SecurePageSettings SecurePageSettings { get; private set; }

        public UserSecurityManagement UserSecurityManagement { get; private set; }

        public EncryptionProviderDictionary EncryptionProviders { get; private set; }

        public ExceptionHandling ExceptionHandling { get; private set; }

        /// <summary> Takes from the default brand what this brand leaves unset; the name stays. </summary>
        public void MergeWith(Brand defaultBrand)
        {
            if (!SecurePageSettings.IsMappedToConfiguration)
            {
                SecurePageSettings = defaultBrand.SecurePageSettings;
            }

            if (!UserSecurityManagement.IsMappedToConfiguration)
            {
                UserSecurityManagement = defaultBrand.UserSecurityManagement;
            }

            if (!ExceptionHandling.IsMappedToConfiguration)
            {
                ExceptionHandling = defaultBrand.ExceptionHandling;
            }

            foreach (KeyValuePair<string, EncryptionProvider> provider in defaultBrand.EncryptionProviders)
            {
                if (!EncryptionProviders.ContainsKey(provider.Key))
                {
                    EncryptionProviders.Add(provider.Key, provider.Value);
                }
            }
        }
    }
}
