/*
 * Top-level map under {encryptionKeys}. Each {encryptionKey} child is an
 * EncryptionKeyElementCollection that in turn holds {key} entries, giving a two-level lookup:
 * first the group name, then the key name.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of encryption keys under the {encryptionKeys} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class EncryptionKeysElementCollection : BasePresentationElementCollection
    {
        /// <summary>
        /// Provides the type enumeration of the configuration collection.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap lets the children appear directly as {encryptionKey} elements, named by
                // ElementName.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// Provides the name of the schema element that represents the encryption keys.
        /// </summary>
        protected override string ElementName
        {
            get
            {
                return "encryptionKey";
            }
        }

        /// <summary>
        /// Provides strongly typed access to the encryption key elements in the collection.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <returns>
        /// An {encryptionKey} configuration element.
        /// </returns>
        public new EncryptionKeyElementCollection this[ string name ]
        {
            get
            {
                // Returns the whole group for the given name, or null when no group has that name;
                // a single key is then read through the group's own indexer.
                return BaseGet( name ) as EncryptionKeyElementCollection;
            }
        }

        /// <summary>
        /// Creates a new {encryptionKey} section for the configuration file.
        /// </summary>
        /// <returns>
        /// The newly created {encryptionKey} element.
        /// </returns>
        protected override ConfigurationElement CreateNewElement()
        {
            // Each child created here parses its own name and encryptionProviderType attributes
            // and its nested {key} elements.
            return new EncryptionKeyElementCollection();
        }

        /// <summary>
        /// Provides a string value that acts as a key to all of the {encryptionKey} elements.
        /// </summary>
        /// <param name="element">The {encryptionKey} element to get the element key from.</param>
        /// <returns>
        /// A string value that acts as the key to all of the {EncryptionKeyElement} elements.
        /// </returns>
        protected override object GetElementKey( ConfigurationElement element )
        {
            // Groups are keyed by their Name attribute, which is what the indexer searches.
            return ( (EncryptionKeyElementCollection)element ).Name;
        }
    }
}
