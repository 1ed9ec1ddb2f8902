namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> Sort directions of a request template's sort parameter. </summary>
    public enum SortOrder
    {
        ASC,
        DESC,
        BOTH
    }
}
