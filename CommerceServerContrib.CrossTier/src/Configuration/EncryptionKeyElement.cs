/*
 * Holds a single {key} entry inside an encryption key group: a name that serves as its key in the
 * parent map, and a value. The element always reports itself as writable, so both properties can
 * be set in code after configuration has loaded.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of encryption keys under the {encryptionKeys} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class EncryptionKeyElement : BasePresentationElement
    {
        private const string NameAttribute = "name";
        private const string ValueAttribute = "value";

        /// <summary>
        /// The name of the encryption key under the {encryptionKeys} section.
        /// </summary>
        [ConfigurationProperty( NameAttribute, IsRequired = true, IsKey = true, IsDefaultCollection = false )]
        public string Name
        {
            get
            {
                // Name is required and is the lookup key returned by
                // EncryptionKeyElementCollection.GetElementKey.
                return (string)base[ NameAttribute ];
            }
            set
            {
                base[ NameAttribute ] = value;
            }
        }

        /// <summary>
        /// The value of the encryption key under the {encryptionKeys} section.
        /// </summary>
        [ConfigurationProperty( ValueAttribute, IsRequired = true, IsKey = false, IsDefaultCollection = false )]
        public string Value
        {
            get
            {
                return (string)base[ ValueAttribute ];
            }
            set
            {
                base[ ValueAttribute ] = value;
            }
        }

        /// <summary>
        /// Gets whether the configuration element has been marked for read-only access.
        /// </summary>
        /// <returns>
        /// Whether the configuration element has been marked for read-only access.
        /// </returns>
        public override bool IsReadOnly()
        {
            // ConfigurationElement rejects writes through its indexer when IsReadOnly returns
            // true, so always returning false keeps the Name and Value setters usable at run time.
            return false;
        }
    }
}
