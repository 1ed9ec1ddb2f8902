namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;
    using Entities;

    /// <summary> Query String Provider. </summary>
    public interface IQueryStringProvider : IRenderParameterProvider
    {
        /// <summary> Retrieves the query strings. </summary>
        /// <returns> Query string dictionary </returns>
        Dictionary<string, QueryStringParameter> GetQueryStrings();

        /// <summary> Retrieves corresponding query string based on query parameter key. </summary>
        /// <param name="queryParameterKey"> Key of query string. </param>
        /// <returns> QueryStringParameter type </returns>
        QueryStringParameter GetQueryString(string queryParameterKey);
    }
}
