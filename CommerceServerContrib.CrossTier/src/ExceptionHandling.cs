using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> The exception handling settings of a brand. </summary>
    public class ExceptionHandling : IConfigurationMappedItem
    {
        public ExceptionHandling(ExceptionHandlingElement element)
        {
            IsMappedToConfiguration = element.IsMappedToXml;
            DefaultExceptionPolicy = element.DefaultExceptionPolicy;
        }

        public bool IsMappedToConfiguration { get; private set; }

        /// <summary> The exception handling policy used when a caller names none. </summary>
        public string DefaultExceptionPolicy { get; private set; }
    }
}
