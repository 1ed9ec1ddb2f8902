namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Contains static strings for validators. </summary>
    public static partial class Validators
    {
        /// <summary> RangeAttribute </summary>
        public static class RangeValidator
        {
            /// <summary>
            /// Name of the MVC Model.
            /// </summary>
            public const string ModelName = "RangeConstraint";

            /// <summary>
            /// Name for the Json Validation.
            /// </summary>
            public static class ValidatorJsonName
            {
                /// <summary>
                /// Name to use on the field for a RangeLength validator.
                /// </summary>
                public const string RangeLength = "rangelength";

                /// <summary>
                /// Name to use on the field for a RangeValue Validator.
                /// </summary>
                public const string RangeValue = "range";
            }

            /// <summary>
            /// Required Properties to use with this Validator.
            /// </summary>
            public static class PropertyName
            {
                /// <summary>
                /// Name for the MaxBoundary type.
                /// </summary>
                public const string MaxBoundaryType = "MaxBoundaryType";

                /// <summary>
                /// Name for the MaxValue.
                /// </summary>
                public const string MaxValue = "MaxValue";

                /// <summary>
                /// Name for the MinBoundary type.
                /// </summary>
                public const string MinBoundaryType = "MinBoundaryType";

                /// <summary>
                /// Name for the MinValue.
                /// </summary>
                public const string MinValue = "MinValue";
            }
        }
    }
}
