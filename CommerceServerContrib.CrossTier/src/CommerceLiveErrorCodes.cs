namespace CommerceServerContrib.CrossTier
{
    /// <summary> Holds constants for CommerceLive front end and service error codes. </summary>
    public static class CommerceLiveErrorCodes
    {
        /// <summary> Front end request has generated a warning message. </summary>
        public const string Warning = "000";

        /// <summary> Front end request has generated a generic error message. </summary>
        public const string GenericError = "111";

        /// <summary> Errors that may be returned by the Captcha validation technique. </summary>
        public const string CaptchaValidationFailed = "201";

        /// <summary> Errors that may be returned if the back end request process fails. </summary>
        public const string BackEndRequestFailed = "202";

        /// <summary> Errors that may be returned if the type conversion operation fails. </summary>
        public const string TypeConversionFailed = "203";

        /// <summary> Errors that may be returned if the parameter value is outside the application-defined range. </summary>
        public const string ValueOutOfRange = "204";

        /// <summary> Errors that may be returned if the parameter value type is invalid. </summary>
        public const string InvalidPropertyValueType = "205";

        /// <summary> Errors that may be returned if a specific operation is not implemented. </summary>
        public const string NotImplemented = "206";

        /// <summary> Errors that may be returned when the calling web part is in the wrong checkout flow step. </summary>
        public const string CheckoutFlowIdMismatch = "207";

        /// <summary> Errors that may be returned if validate for processing is invalid. </summary>
        public const string ValidationFault = "208";

        /// <summary> Errors that may be returned if Commerce Server is unable to add an item that already exists. </summary>
        public const string ItemAlreadyExistsFault = "209";

        /// <summary> Errors that may be returned if an error other than a FatalError or SystemLockViolation occurs.</summary>
        public const string AbortOperationFault = "210";

        /// <summary> Errors that may be returned if the account trying to access the resource does not have sufficient privileges.</summary>
        public const string AuthorizationFault = "211";

        /// <summary> Errors that may be returned if CatalogAdmin is unable to remove the catalog.</summary>
        public const string CatalogRemoveFault = "212";

        /// <summary> Errors that may be returned if the CommerceServer session has expired.</summary>
        public const string CommerceExpiredSessionFault = "213";

        /// <summary> Errors that may be returned if the CommerceServer session is missing.</summary>
        public const string CommerceNoSessionFault = "214";

        /// <summary> Errors that may be returned if there a search syntax problem.</summary>
        public const string InvalidSearchQueryFault = "215";

        /// <summary> Errors that may be returned if an existing item is referenced that cannot be found.</summary>
        public const string ItemDoesNotExistFault = "216";

        /// <summary> Errors that may be returned if OptimisticLockFault is thrown.</summary>
        public const string OptimisticLockFault = "217";

        /// <summary> Errors that may be returned if the attempted operation cannot be completed because the basket is empty.</summary>
        public const string BasketEmpty = "218";

        /// <summary> Errors that may be returned if review edit or review deletion has been attempted by an unauthorized user.</summary>
        public const string ReviewPermissionViolation = "219";

        /// <summary> These codes return a successful redirect result. </summary>
        public const string Redirect = "302";
    }
}
