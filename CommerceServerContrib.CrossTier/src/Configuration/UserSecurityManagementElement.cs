/*
 * The {userSecurityManagement} element: path and domain of the user cookies, and the registered and
 * anonymous user settings.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of the user cookies under the {userSecurityManagement} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class UserSecurityManagementElement : BasePresentationElement
    {
        private const string PathAttribute = "path";
        private const string DomainAttribute = "domain";
        private const string RegisteredUserElementName = "registeredUser";
        private const string AnonymousUserElementName = "anonymousUser";

        /// <summary>
        /// The path of the user cookies.
        /// </summary>
        [ConfigurationProperty(PathAttribute, IsRequired = false, DefaultValue = "/")]
        public string Path
        {
            get { return (string)base[PathAttribute]; }
            set { base[PathAttribute] = value; }
        }

        /// <summary>
        /// The domain of the user cookies.
        /// </summary>
        [ConfigurationProperty(DomainAttribute, IsRequired = false)]
        public string Domain
        {
            get { return (string)base[DomainAttribute]; }
            set { base[DomainAttribute] = value; }
        }

        /// <summary>
        /// The registered user cookie settings.
        /// </summary>
        [ConfigurationProperty(RegisteredUserElementName, IsRequired = false)]
        public RegisteredUserElement RegisteredUser
        {
            get { return (RegisteredUserElement)base[RegisteredUserElementName]; }
        }

        /// <summary>
        /// The anonymous user cookie settings.
        /// </summary>
        [ConfigurationProperty(AnonymousUserElementName, IsRequired = false)]
        public AnonymousUserElement AnonymousUser
        {
            get { return (AnonymousUserElement)base[AnonymousUserElementName]; }
        }
    }
}
