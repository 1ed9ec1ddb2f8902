namespace CommerceServerContrib.CrossTier.Entities
{
    using System.Collections.Generic;

    /// <summary> A query string the site knows: its key, its name in URLs and its descriptions by culture ("*" for any). </summary>
    public class QueryStringParameter
    {
        public QueryStringParameter()
        {
            LocalizedDescriptions = new Dictionary<string, string>();
        }

        public string Key { get; set; }
        public string QueryParameterKey { get; set; }
        public Dictionary<string, string> LocalizedDescriptions { get; set; }
    }
}
