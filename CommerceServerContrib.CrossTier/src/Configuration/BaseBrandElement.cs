/*
 * The settings of one brand: its name, secure pages, encryption keys, user security management and
 * exception handling. Children absent from the file exist with IsMappedToXml false.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of a brand.
    /// </summary>
    [DebuggerNonUserCode]
    public abstract class BaseBrandElement : BasePresentationElement
    {
        private const string NameAttribute = "name";
        private const string SecurePagesElementName = "securePages";
        private const string EncryptionKeysElementName = "encryptionKeys";
        private const string UserSecurityManagementElementName = "userSecurityManagement";
        private const string ExceptionHandlingElementName = "exceptionHandling";

        /// <summary>
        /// The name of the brand.
        /// </summary>
        [ConfigurationProperty(NameAttribute, IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)base[NameAttribute]; }
            set { base[NameAttribute] = value; }
        }

        /// <summary>
        /// The pages of the brand that must be served over a secure connection.
        /// </summary>
        [ConfigurationProperty(SecurePagesElementName, IsRequired = false)]
        public SecurePageElementCollection SecurePages
        {
            get { return (SecurePageElementCollection)base[SecurePagesElementName]; }
        }

        /// <summary>
        /// The encryption key groups of the brand.
        /// </summary>
        [ConfigurationProperty(EncryptionKeysElementName, IsRequired = false)]
        public EncryptionKeysElementCollection EncryptionKeys
        {
            get { return (EncryptionKeysElementCollection)base[EncryptionKeysElementName]; }
        }

        /// <summary>
        /// The user cookie settings of the brand.
        /// </summary>
        [ConfigurationProperty(UserSecurityManagementElementName, IsRequired = false)]
        public UserSecurityManagementElement UserSecurityManagement
        {
            get { return (UserSecurityManagementElement)base[UserSecurityManagementElementName]; }
        }

        /// <summary>
        /// The exception handling settings of the brand.
        /// </summary>
        [ConfigurationProperty(ExceptionHandlingElementName, IsRequired = false)]
        public ExceptionHandlingElement ExceptionHandling
        {
            get { return (ExceptionHandlingElement)base[ExceptionHandlingElementName]; }
        }
    }
}
