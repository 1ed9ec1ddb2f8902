namespace CommerceServerContrib.CrossTier.Providers
{
    using System.Globalization;
    using System.Text;
    using CommerceServer.Foundation.RequestTemplates;
    using Interfaces;

    /// <summary> Determines proper cache key for web part type. </summary>
    public class DefaultRequestTemplateCacheKeyProvider : IRequestTemplateCacheKeyProvider
    {
        /// <summary> Gets cache key from selected provider type. </summary>
        /// <param name="templateId">Request template id</param>
        /// <param name="inputParameters">Template input parameters.</param>
        /// <param name="outputType">Response output type (ie. xml or json)</param>
        /// <param name="culture">Culture to serve the response in</param>
        /// <returns> Proper cache key.</returns>
        public string GetCacheKey(string templateId, RequestTemplateParameterCollection inputParameters, string outputType, string culture)
        {
            return BuildQueueRequestCacheKey(templateId, inputParameters, outputType, culture);
        }

        /// <summary> Builds a cache key based on request template id and input values. </summary>
        /// <param name="templateId">Template id of request</param>
        /// <param name="inputParameters">Collection of parameters passed to request template.</param>
        /// <param name="outputType">Response output type (ie. xml or json)</param>
        /// <param name="culture">Culture to serve the response in</param>
        /// <returns>Cache key.</returns>
        private static string BuildQueueRequestCacheKey(string templateId, RequestTemplateParameterCollection inputParameters, string outputType, string culture)
        {
            // Build cache key
            StringBuilder key = new StringBuilder();

            // Request Template Id
            key.Append(templateId);

            // All input values
            if (inputParameters != null)
            {
                foreach (RequestTemplateParameter requestTemplateParameter in inputParameters)
                {
                    key.Append("_" + requestTemplateParameter.Key + "_" + requestTemplateParameter.Value);
                }
            }

            // Output type
            if (!string.IsNullOrEmpty(outputType))
            {
                key.Append("_" + outputType.ToLower(CultureInfo.InvariantCulture));
            }

            // Culture Code (defaults to the current culture if nothing has been set)
            if (!string.IsNullOrEmpty(culture))
            {
                key.Append("_" + culture.ToLower(CultureInfo.InvariantCulture));
            }
            else
            {
                key.Append("_" + CultureInfo.CurrentCulture.Name.ToLower(CultureInfo.InvariantCulture));
            }

            // Return
            return key.ToString();
        }
    }
}
