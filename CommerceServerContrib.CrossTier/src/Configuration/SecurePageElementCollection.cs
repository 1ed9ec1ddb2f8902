/*
 * Keeps a keyed list of pages that must be served over a secure connection, read from
 * {securePages} through addPage, clearPages and removePage directives. Each entry is a
 * SecurePageElement keyed by its Path, so adding, removing and looking up entries all go through
 * the path string. The public Add, Clear, Remove and indexer members wrap the protected base
 * operations so code can edit the list after it is loaded.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of secured pages contained within the {securePages} element.
    /// </summary>
    [ConfigurationCollection( typeof( SecurePageElementCollection ),
        AddItemName = "addPage",
        ClearItemsName = "clearPages",
        RemoveItemName = "removePage" )]
    [DebuggerNonUserCode]
    public class SecurePageElementCollection : BasePresentationElementCollection
    {
        private const string RequireSslAttribute = "requireSsl";
        private const string SslOffloadPortAttribute = "sslOffloadPort";

        /// <summary>
        /// Whether the secure pages require a secure connection.
        /// </summary>
        [ConfigurationProperty( RequireSslAttribute, IsRequired = false, DefaultValue = false )]
        public bool RequireSsl
        {
            get { return (bool)base[ RequireSslAttribute ]; }
            set { base[ RequireSslAttribute ] = value; }
        }

        /// <summary>
        /// The port on which an SSL offloader forwards secure requests; 0 for none.
        /// </summary>
        [ConfigurationProperty( SslOffloadPortAttribute, IsRequired = false, DefaultValue = 0 )]
        public int SslOffloadPort
        {
            get { return (int)base[ SslOffloadPortAttribute ]; }
            set { base[ SslOffloadPortAttribute ] = value; }
        }

        /// <summary>
        /// Provides the type enumeration of the configuration collection.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // AddRemoveClearMap makes the addPage, clearPages and removePage names from the
                // ConfigurationCollection attribute take effect, and lets clearPages drop entries
                // inherited from a parent configuration level.
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }

        /// <summary>
        /// Provides strongly typed access to the secure page elements in the collection.
        /// </summary>
        /// <param name="index">The index of the element.</param>
        /// <returns>
        /// A {securePage} configuration element.
        /// </returns>
        public SecurePageElement this[ int index ]
        {
            get
            {
                // This is positional access; the cast relies on every item being a
                // SecurePageElement, which CreateNewElement ensures.
                return (SecurePageElement)BaseGet( index );
            }
            set
            {
                // Replacing at an index removes the old entry first and then inserts the new one
                // at the same position, so the order of the list is kept.
                if ( BaseGet( index ) != null )
                {
                    BaseRemoveAt( index );
                }
                BaseAdd( index, value );
            }
        }

        /// <summary>
        /// Adds a {securePage} element to the configuration file.
        /// </summary>
        /// <param name="element">The {securePage} element to add to the {securePages} collection.</param>
        public void Add( SecurePageElement element )
        {
            BaseAdd( element );
        }

        /// <summary>
        /// Clears all of the {securePage} elements from the configuration file.
        /// </summary>
        public void Clear()
        {
            BaseClear();
        }

        /// <summary>
        /// Removes a {securePage} element from the configuration file.
        /// </summary>
        /// <param name="element">The {securePage} element to remove.</param>
        public void Remove( SecurePageElement element )
        {
            // Removal is by key, so the stored entry whose Path matches is removed, whether or not
            // it is this same instance.
            BaseRemove( element.Path );
        }

        /// <summary>
        /// Removes a {securePage} element from the configuration file.
        /// </summary>
        /// <param name="name">The name of the {securePage} element to remove.</param>
        public void Remove( string name )
        {
            BaseRemove( name );
        }

        /// <summary>
        /// Removes a {securePage} element from the configuration file.
        /// </summary>
        /// <param name="index">The index of the {securePage} element to remove from the configuration file.</param>
        public void RemoveAt( int index )
        {
            BaseRemoveAt( index );
        }

        /// <summary>
        /// Creates a new {securePage} section for the configuration file.
        /// </summary>
        /// <returns>
        /// The newly created {securePage} element.
        /// </returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new SecurePageElement();
        }

        /// <summary>
        /// Provides a string value that acts as a key to all of the {securePage} elements.
        /// </summary>
        /// <param name="element">The {securePage} element to get the element key from.</param>
        /// <returns>
        /// A string value that acts as the key to all of the {securePages} elements.
        /// </returns>
        protected override object GetElementKey( ConfigurationElement element )
        {
            // Path is the collection key; Remove(string) and the key-based lookups expect this
            // same path text.
            return ( (SecurePageElement)element ).Path;
        }
    }
}
