namespace CommerceServerContrib.CrossTier.Diagnostics
{
    /// <summary> The tier a client event log writes for. </summary>
    public enum CLClientTraceSource
    {
        CrossTier,
        ApplicationTier,
        PresentationTier,
    }
}
