/*
 * Holds one {securePages} entry: a required page path, which is also its key in
 * SecurePageElementCollection, and a flag telling the secure-access check to ignore the URL
 * scheme.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of secured web pages under the {securePages} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class SecurePageElement : BasePresentationElement
    {
        private const string PathAttribute = "path";
        private const string IgnoreProtocolSchemeAttribute = "ignoreProtocolScheme";

        /// <summary>
        /// The path of the web page that should be secured.
        /// </summary>
        [ConfigurationProperty( PathAttribute, IsRequired = true )]
        public string Path
        {
            get
            {
                // Path is required, so an addPage entry without a path fails at load time.
                return (string)base[ PathAttribute ];
            }
            set
            {
                base[ PathAttribute ] = value;
            }
        }

        /// <summary>
        /// A flag indicating whether the URL protocol should be ignored when enforcing a secure access to the page.
        /// </summary>
        [ConfigurationProperty( IgnoreProtocolSchemeAttribute, IsRequired = false )]
        public bool IgnoreProtocolScheme
        {
            get
            {
                // No DefaultValue is declared, so for this bool an absent attribute reads as false
                // and the unboxing cast does not fail.
                return (bool)base[ IgnoreProtocolSchemeAttribute ];
            }
            set
            {
                base[ IgnoreProtocolSchemeAttribute ] = value;
            }
        }
    }
}
