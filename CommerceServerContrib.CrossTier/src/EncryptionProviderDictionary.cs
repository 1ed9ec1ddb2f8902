/*
 * Builds a lookup of encryption providers keyed by name, creating one EncryptionProvider from each
 * key set in the configured collection.
 */
using System.Runtime.Serialization;
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    public class EncryptionProviderDictionary : ConfigurationMappedDictionary<EncryptionProvider>
    {
        /// <summary>
        /// A null collection adds no providers here; each item's Name becomes its key.
        /// </summary>
        public EncryptionProviderDictionary(EncryptionKeysElementCollection element)
            : base(element)
        {
            if (element != null)
            {
                foreach (EncryptionKeyElementCollection item in element)
                {
                    this[item.Name] = new EncryptionProvider(item);
                }
            }
        }

        public EncryptionProviderDictionary()
            : this(null)
        {
        }

        /// <summary>
        /// Used when the dictionary is deserialized; it adds no providers itself.
        /// </summary>
        protected EncryptionProviderDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
