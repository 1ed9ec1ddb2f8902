namespace CommerceServerContrib.CrossTier.Exceptions
{
    using System;

    /// <summary> A query string key that the site's settings do not list. </summary>
    [Serializable]
    public class QueryParameterKeyNotFoundException : Exception
    {
        public QueryParameterKeyNotFoundException(string queryParameterKey)
            : base(queryParameterKey)
        {
        }
    }
}
