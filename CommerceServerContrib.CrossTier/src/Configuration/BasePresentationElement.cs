/*
 * Records whether a configuration element was read from the XML configuration file, as
 * BasePresentationElementCollection does for collections.
 */
using System.Configuration;
using System.Xml;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    ///     Represents a base presentation configuration element.
    /// </summary>
    public abstract class BasePresentationElement : ConfigurationElement
    {
        /// <summary>
        ///     Gets a value indicating whether this instance maps to XML.
        /// </summary>
        public bool IsMappedToXml { get; private set; }

        /// <summary>
        ///     Reads XML from the configuration file.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> that reads from the configuration file.</param>
        /// <param name="serializeCollectionKey">true to serialize only the collection key properties; otherwise, false.</param>
        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            base.DeserializeElement(reader, serializeCollectionKey);

            // Set after the base read, so a read that throws leaves the flag false.
            IsMappedToXml = true;
        }
    }
}
