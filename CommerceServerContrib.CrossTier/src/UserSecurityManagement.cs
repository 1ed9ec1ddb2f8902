/*
 * Copies a brand's user cookie settings from its configuration element. The registered and
 * anonymous user parts are built only when their own elements are mapped to XML and are left null
 * otherwise, so readers must check for null.
 */
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> The user cookie settings of a brand; the user parts are null when not configured. </summary>
    public class UserSecurityManagement : IConfigurationMappedItem
    {
        public UserSecurityManagement(UserSecurityManagementElement element)
        {
            IsMappedToConfiguration = element.IsMappedToXml;
            Path = element.Path;
            Domain = element.Domain;
            // Whether the outer element is mapped does not decide this; each child element is
            // checked on its own.
            RegisteredUser = element.RegisteredUser.IsMappedToXml ? new RegisteredUser(element.RegisteredUser) : null;
            AnonymousUser = element.AnonymousUser.IsMappedToXml ? new AnonymousUser(element.AnonymousUser) : null;
        }

        public bool IsMappedToConfiguration { get; private set; }

        public string Path { get; private set; }

        public string Domain { get; private set; }

        public RegisteredUser RegisteredUser { get; private set; }

        public AnonymousUser AnonymousUser { get; private set; }
    }
}
