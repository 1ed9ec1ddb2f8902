using System.Collections.Generic;
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> A named group of encryption keys and the type of provider that uses them. </summary>
    public class EncryptionProvider : IConfigurationMappedItem
    {
        public EncryptionProvider(EncryptionKeyElementCollection element)
        {
            IsMappedToConfiguration = element.IsMappedToXml;
            Name = element.Name;
            EncryptionProviderType = element.EncryptionProviderType;
            EncryptionKeys = new Dictionary<string, EncryptionKeyElement>();
            foreach (EncryptionKeyElement key in element)
            {
                EncryptionKeys[key.Name] = key;
            }
        }

        public bool IsMappedToConfiguration { get; private set; }

        public string Name { get; private set; }

        public string EncryptionProviderType { get; private set; }

        /// <summary> The keys of the group by name. </summary>
        public Dictionary<string, EncryptionKeyElement> EncryptionKeys { get; private set; }
    }
}
