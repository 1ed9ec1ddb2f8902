/*
 * The {brands} map: each {brand} child is a BrandElement keyed by its name.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of the brands contained within the {brands} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class BrandElementCollection : BasePresentationElementCollection
    {
        /// <summary>
        /// Provides the type enumeration of the configuration collection.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        /// <summary>
        /// Provides the name of the schema element that represents a brand.
        /// </summary>
        protected override string ElementName
        {
            get { return "brand"; }
        }

        /// <summary>
        /// Creates a new {brand} element.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new BrandElement();
        }

        /// <summary>
        /// Provides the brand name as the key of a {brand} element.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((BrandElement)element).Name;
        }
    }
}
