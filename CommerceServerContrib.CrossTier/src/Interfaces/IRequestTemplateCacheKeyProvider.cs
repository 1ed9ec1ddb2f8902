namespace CommerceServerContrib.CrossTier.Interfaces
{
    using CommerceServer.Foundation.RequestTemplates;

    /// <summary> Provider for the requst template cache key. </summary>
    public interface IRequestTemplateCacheKeyProvider
    {
        /// <summary> Gets cache key from selected provider type. </summary>
        /// <param name="templateId">Request template id</param>
        /// <param name="inputParameters">Template input parameters.</param>
        /// <param name="outputType">Response output type (ie. xml or json)</param>
        /// <param name="culture">Culture to serve the response in</param>
        /// <returns> Proper cache key.</returns>
        string GetCacheKey(string templateId, RequestTemplateParameterCollection inputParameters, string outputType, string culture);
    }
}
