/*
 * Defines one {encryptionKey} group in configuration. The group has its own name and provider type
 * name, and it also acts as a map of child {key} elements, each an EncryptionKeyElement. The
 * framework builds children through CreateNewElement and stores them under GetElementKey, so the
 * indexer can fetch a key by its name. Groups are themselves items of
 * EncryptionKeysElementCollection, keyed by Name.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of encryption keys under the {encryptionKeys} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class EncryptionKeyElementCollection : BasePresentationElementCollection
    {
        /// <summary>
        /// These names are used both in the ConfigurationProperty declarations and in the indexer
        /// reads, so they must stay in step.
        /// </summary>
        private const string NameAttribute = "name";
        private const string EncryptionProviderTypeAttribute = "encryptionProviderType";

        /// <summary>
        /// The name of the encryption key under the {encryptionKeys} section.
        /// </summary>
        [ConfigurationProperty( NameAttribute, IsRequired = true, IsKey = true, IsDefaultCollection = false )]
        public string Name
        {
            get
            {
                // IsKey makes Name this group's identity in the parent collection, and because it
                // is required, a group without a name fails when configuration loads.
                return (string)base[ NameAttribute ];
            }
            set
            {
                base[ NameAttribute ] = value;
            }
        }

        /// <summary>
        /// The fully-qualified name of the type that implements the 
        /// encryption provider.
        /// </summary>
        [ConfigurationProperty( EncryptionProviderTypeAttribute, IsRequired = true, IsKey = false, IsDefaultCollection = false )]
        public string EncryptionProviderType
        {
            get
            {
                // Holds only the type name as text; this class neither loads nor checks the type.
                return (string)base[ EncryptionProviderTypeAttribute ];
            }
            set
            {
                base[ EncryptionProviderTypeAttribute ] = value;
            }
        }

        /// <summary>
        /// Provides the type enumeration of the configuration collection.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap means each child appears directly as a {key} element, named by
                // ElementName, rather than through add, remove and clear directives.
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
                return "key";
            }
        }

        /// <summary>
        /// Provides strongly typed access to the encryption key elements in the collection.
        /// </summary>
        /// <param name="name">The name of the element.</param>
        /// <returns>
        /// An {encryptionKey} configuration element.
        /// </returns>
        public new EncryptionKeyElement this[ string name ]
        {
            get
            {
                // BaseGet searches by the key from GetElementKey, which is the child's Name; an
                // unknown name yields null rather than an exception.
                return BaseGet( name ) as EncryptionKeyElement;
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
            return new EncryptionKeyElement();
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
            // The hard cast relies on every child coming from CreateNewElement; the child's Name
            // becomes its map key.
            return ( (EncryptionKeyElement)element ).Name;
        }
    }
}
