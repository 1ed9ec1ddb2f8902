namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> The sort settings of a web part: a static parameter and order, or the query strings that hold them. </summary>
    public class SortParameterSelection
    {
        public SortConfiguration ConfigurationType { get; set; }
        public string ParameterId { get; set; }
        public SortOrder? Order { get; set; }
        public string ParameterIdQueryString { get; set; }
        public string OrderQueryString { get; set; }
    }
}
