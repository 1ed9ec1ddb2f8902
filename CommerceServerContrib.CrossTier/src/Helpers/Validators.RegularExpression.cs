namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Contains static strings for validators. </summary>
    public static partial class Validators
    {
        /// <summary> RegularExpressionAttribute </summary>
        public static class RegularExpression
        {
            /// <summary>
            /// Name of the MVC Model.
            /// </summary>
            public const string ModelName = "RegularExpressionConstraint";

            /// <summary>
            /// Name for the Json Validation.
            /// </summary>
            public const string ValidatorJsonName = "regex";

            /// <summary>
            /// Required Properties to use with this Validator.
            /// </summary>
            public static class PropertyName
            {
                /// <summary>
                /// Name of the property that holds the regular expression default value.
                /// </summary>
                public const string Pattern = "Pattern";
            }
        }
    }
}
