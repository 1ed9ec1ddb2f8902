namespace CommerceServerContrib.CrossTier.Diagnostics
{
    /// <summary> Event ids written to the event log. </summary>
    public enum CommerceLiveEventIdentifer
    {
        /// <summary> No id chosen; written as Generic. </summary>
        Undefined = 0,

        /// <summary> A formatted message. </summary>
        Generic = CLEventIds.Default,

        /// <summary> An exception. </summary>
        Exception = CLEventIds.UnhandledException,

        /// <summary> A failed Commerce operation. </summary>
        ServerEvent = CLEventIds.OperationRequestFailed,
    }
}
