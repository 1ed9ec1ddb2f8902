namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Contains static strings for validators. </summary>
    public static partial class Validators
    {
        /// <summary> RequiredAttribute </summary>
        public static class RequiredValidator
        {
            /// <summary>
            /// Name of the MVC Model.
            /// </summary>
            public const string ModelName = "RequiredPropertyConstraint";

            /// <summary>
            /// Name for the Json Validation.
            /// </summary>
            public const string ValidatorJsonName = "required";
        }
    }
}
