using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> The secure connection settings of a brand. </summary>
    public class SecurePageSettings : IConfigurationMappedItem
    {
        public SecurePageSettings(SecurePageElementCollection element)
        {
            IsMappedToConfiguration = element.IsMappedToXml;
            RequireSsl = element.RequireSsl;
            SslOffloadPort = element.SslOffloadPort;
        }

        public bool IsMappedToConfiguration { get; private set; }

        /// <summary> Whether secure pages require a secure connection. </summary>
        public bool RequireSsl { get; private set; }

        /// <summary> The port that counts as a secure connection behind an SSL offloader; 0 for none. </summary>
        public int SslOffloadPort { get; private set; }
    }
}
