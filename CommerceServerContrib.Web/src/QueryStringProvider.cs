/*
 * Holds query-string parameter definitions in a static dictionary keyed by logical name, shared by
 * all instances and set up once by the static constructor from the "QueryKeyList" site settings.
 * GetQueryString maps a logical key to its definition, whose QueryParameterKey is the name used in
 * URLs. GetRenderParameters exposes each definition to templates as a render parameter.
 */
using System;
using System.Collections.Generic;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Exceptions;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides an implementation of <see cref="IQueryStringProvider"/> that loads the values
    /// from the site settings.
    /// </summary>
    public class QueryStringProvider : IQueryStringProvider, IRenderParameterProvider
    {
        /// <summary>
        /// Caches the query string parameters into a dictionary.
        /// </summary>
        private static readonly Dictionary<string, QueryStringParameter> QueryStringParameterDictionary;

        /// <summary>
        /// Static constructor to catch the configuration strings
        /// </summary>
        static QueryStringProvider()
        {
            // A static constructor runs once per application domain, on first use of the class, so
            // the site settings are read only then and are not reread later.
            QueryStringParameterDictionary = new Dictionary<string, QueryStringParameter>();

            // attempt to load the query strings from Site Configuration
            List<SiteSettingsResponse> siteKeyForQstrKeys = PresentationServiceLocator.Current.SiteSettingProvider.GetSiteSettings("QueryKeyList");

            // make sure we have values
            if (siteKeyForQstrKeys.Count <= 0)
            {
                return;
            }

            foreach (SiteSettingsResponse setting in siteKeyForQstrKeys)
            {
                QueryStringParameter parameter = new QueryStringParameter { Key = setting.Key, QueryParameterKey = setting.Value };
                parameter.LocalizedDescriptions["*"] = setting.Key;
                QueryStringParameterDictionary[setting.Key] = parameter;
            }
        }

        /// <summary>
        /// Gets all of the query parameters.
        /// </summary>
        public Dictionary<string, QueryStringParameter> GetQueryStrings()
        {
            // The shared dictionary itself is returned, not a copy, so changes made by a caller
            // are seen by every instance.
            return QueryStringParameterDictionary;
        }

        /// <summary>
        /// Gets a query string based upon a supplied query paramater key.
        /// </summary>
        /// <param name="queryParameterKey">Key of the query parameter.</param>
        /// <returns>The query string.</returns>
        public QueryStringParameter GetQueryString(string queryParameterKey)
        {
            // Keys use the dictionary's default comparer, so matching is case-sensitive. An
            // unknown key throws QueryParameterKeyNotFoundException rather than returning null.
            if (!QueryStringParameterDictionary.ContainsKey(queryParameterKey))
            {
                throw new QueryParameterKeyNotFoundException(queryParameterKey);
            }

            return QueryStringParameterDictionary[queryParameterKey];
        }

        public RenderParameters GetRenderParameters()
        {
            RenderParameters renderParameters = new RenderParameters();

            foreach (string key in QueryStringParameterDictionary.Keys)
            {
                QueryStringParameter queryStringParameter = QueryStringParameterDictionary[key];

                // Keys that start with "_" are exposed under their URL parameter name, and other
                // keys under "_" plus the logical key; the value is always the URL parameter name.
                // Example: Key "CategoryPathKey" with QueryParameterKey "cp" becomes parameter
                // "_CategoryPathKey" with value "cp".
                string renderParameterKey = queryStringParameter.Key.StartsWith("_", StringComparison.OrdinalIgnoreCase) ? queryStringParameter.QueryParameterKey : "_" + queryStringParameter.Key;
                renderParameters.Add(new RenderParameter(renderParameterKey, string.Empty, queryStringParameter.QueryParameterKey), false);
            }

            return renderParameters;
        }
    }
}
