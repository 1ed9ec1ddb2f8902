/*
 * Holds string-keyed values built from a configuration collection, and records whether that
 * collection was read from the file; this class adds no entries itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> A dictionary built from a configuration collection, knowing whether the file held it. </summary>
    [Serializable]
    public class ConfigurationMappedDictionary<T> : Dictionary<string, T>, IConfigurationMappedItem
    {
        public ConfigurationMappedDictionary(BasePresentationElementCollection element)
        {
            // A null collection counts as not read from the file instead of throwing.
            IsMappedToConfiguration = element != null && element.IsMappedToXml;
        }

        /// <summary>
        /// Lets the base Dictionary restore its entries when the dictionary is deserialized.
        /// </summary>
        protected ConfigurationMappedDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public bool IsMappedToConfiguration { get; private set; }
    }
}
