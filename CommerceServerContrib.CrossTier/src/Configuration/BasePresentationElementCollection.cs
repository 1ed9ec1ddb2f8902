/*
 * Records whether a configuration collection was read from the XML configuration file. Only
 * DeserializeElement sets the flag, and the configuration system calls it when the collection's
 * element appears in the file. A collection built in code, or one absent from the file, keeps
 * IsMappedToXml false. Callers can use this to tell values read from the file apart from defaults.
 */
using System.Configuration;
using System.Xml;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    ///     Represents a base collection of presentation configuration elements.
    /// </summary>
    public abstract class BasePresentationElementCollection : ConfigurationElementCollection
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BasePresentationElementCollection"/> class.
        /// </summary>
        protected BasePresentationElementCollection()
        {
        }

        /// <summary>
        ///     Gets a value indicating whether this instance maps to XML.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance maps to XML; otherwise, <c>false</c>.
        /// </value>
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
