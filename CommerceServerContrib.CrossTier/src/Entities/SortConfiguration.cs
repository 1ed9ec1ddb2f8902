namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary>Different types of sort configurations</summary>
    public enum SortConfiguration
    {
        /// <summary>Sorting configuration is driven by users selection</summary>
        None,

        /// <summary>Sorting is determined by a static value, i.e. you can specify that you want to sort things by ubid descending</summary>
        Static,

        /// <summary>Sorting is determined by a "magic" value, i.e. Sort is not one of the fixed-value options but rather depends on another value</summary>
        Dynamic
    }
}
