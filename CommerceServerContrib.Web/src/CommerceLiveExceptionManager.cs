namespace CommerceServerContrib.Web
{
    using System;
    using System.Linq;
    using System.Web.UI;
    using CommerceServer.Foundation;
    using CommerceServer.Foundation.RequestTemplates;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Diagnostics;
    using CommerceServerContrib.CrossTier.Exceptions;
    using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
    using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
    using CLResources = global::CommerceServerContrib.Web.ClientFrameworkResources;

    /// <summary>
    /// Custom Exception Manager provides additional logging and error handling for CommerceLive.
    /// </summary>
    public static class CommerceLiveExceptionManager
    {
        /// <summary>
        /// The exception manager instance. This exception manager instance should be 
        /// grabbed from the <see cref="EnterpriseLibraryContainer" />.
        /// </summary>
        private static ExceptionManager _exceptionManager;

        /// <summary>
        /// 	Initializes the <see cref="CommerceLiveExceptionManager" /> class. 
        /// </summary>
        static CommerceLiveExceptionManager()
        {
            _exceptionManager = EnterpriseLibraryContainer.Current.GetInstance<ExceptionManager>();
        }

        /// <summary>
        /// Handles the exception based on the default exception policy.
        /// </summary>
        /// <param name="exception">The exception to wrap.</param>
        public static void HandleException(Exception exception)
        {
            HandleException(exception, PresentationServiceLocator.Current.BrandContext.ExceptionHandling.DefaultExceptionPolicy);
        }

        /// <summary>
        /// Handles the exception based on the specified policy.
        /// </summary>
        /// <param name="exception">The exception to wrap.</param>
        /// <param name="policy">The policy the handle the exception.</param>        
        public static void HandleException(Exception exception, string policy)
        {
            CLEventLog.ClientFrameworkSource.WriteException(exception);
            bool rethrow = _exceptionManager.HandleException(exception, policy);

            if (rethrow)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Handle service adapter errors by injecting custom logic
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="redirectUser">if set to <c>true</c> redirect user.</param>
        public static void HandleServiceAdapterErrors(BaseServiceAdapterResponse response, bool redirectUser)
        {
            if (response != null && !response.Succeeded)
            {
                if (response.Errors.Count == 0)
                {
                    response.Errors.Add(new ServiceAdapterErrorInfo { ErrorCode = CommerceLiveErrorCodes.BackEndRequestFailed });
                }
                else
                {
                    ServiceAdapterErrorInfo flowIdMismatch = response.Errors.Find(x => string.Equals(x.ErrorCode, CommerceLiveErrorCodes.CheckoutFlowIdMismatch, StringComparison.OrdinalIgnoreCase));
                    if (flowIdMismatch != null)
                    {
                        string guid = Guid.NewGuid().ToString("B");
                        UserCookieHelper.IssueAnonymousCookie(guid);
                    }
                }
            }
        }
    }
}
