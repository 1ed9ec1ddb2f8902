using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Web;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// HTTP module that manages generation of CheckoutFlowId (CFID) cookie.
    /// </summary>
    public class CheckoutFlowIdValidationModule : IHttpModule
    {
        /// <summary>
        /// Represents the name of the CFID cookie.
        /// </summary>
        private const string CheckoutFlowIdCookieName = "__CLCheckoutFlowId";

        /// <summary>
        /// Lock object used to support thread-safe initialization of the <see cref="_checkoutSteps"/> field.
        /// </summary>
        private object _checkoutStepsLock = new object();

        /// <summary>
        /// Collection of checkout step URLs, as returned from the StoreSettings table.
        /// </summary>
        private ReadOnlyCollection<string> _checkoutSteps = null;

        /// <summary>
        /// Gets the checkout steps.
        /// </summary>
        /// <value>The checkout steps.</value>
        protected ReadOnlyCollection<string> CheckoutSteps
        {
            get
            {
                if (_checkoutSteps == null)
                {
                    lock (_checkoutStepsLock)
                    {
                        if (_checkoutSteps == null)
                        {
                            _checkoutSteps = GetCheckoutSteps();
                        }
                    }
                }

                return _checkoutSteps;
            }
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the module that implements <see cref="T:System.Web.IHttpModule"/>. 
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Initializes a module and prepares it to handle requests.
        /// </summary>
        /// <param name="context">An <see cref="T:System.Web.HttpApplication"/> that provides access to the methods, properties, and events common to all application objects within an ASP.NET application.</param>
        public void Init(HttpApplication context)
        {
            ParameterChecker.CheckForNull(context, "context");

            context.PreRequestHandlerExecute += new EventHandler(OnPreRequestHandlerExecute);
            context.PostRequestHandlerExecute += new EventHandler(OnPostRequestHandlerExecute);
        }

        /// <summary>
        /// Manages the removal the CFID cookie if the user makes the last request in the checkout process.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected virtual void OnPostRequestHandlerExecute(object sender, EventArgs e)
        {
            using (var segment = CLSegmentTrace.ApplicationInstance(typeof(CheckoutFlowIdValidationModule), "OnPostRequestHandlerExecute"))
            {
                HttpContext context = PresentationServiceLocator.Current.SiteContext.CurrentContext;
                if (context == null ||
                    context.Request == null ||
                    context.Response == null)
                {
                    CLTrace.Warning(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: CFId cookie cannot be removed because PresentationServiceLocator.Current.SiteContext.CurrentContext, PresentationServiceLocator.Current.SiteContext.CurrentContext.Request, or PresentationServiceLocator.Current.SiteContext.CurrentContext.Response is null.");
                    return;
                }

                if (!IsLastCheckoutPage(context.Request))
                {
                    CLTrace.Diagnostic(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: CFId cookie will not be removed because the page that was requessted is not the last page in the checkout process.");
                    return;
                }

                CLTrace.Information(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: Deleting CFId cookie for the user '{0}' - the last page in the checkout process ({1}) was requested.", context.User != null ? context.User.Identity.Name : System.Threading.Thread.CurrentPrincipal.Identity.Name, CheckoutSteps[CheckoutSteps.Count - 1]);

                UserCookieHelper.RemoveCheckoutFlowIdCookie();
            }
        }

        /// <summary>
        /// Prepares to manage the generation of the CFID cookie.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        protected virtual void OnPreRequestHandlerExecute(object sender, EventArgs e)
        {
            using (var segment = CLSegmentTrace.ApplicationInstance(typeof(CheckoutFlowIdValidationModule), "OnPreRequestHandlerExecute"))
            {
                ICommerceContext commerceContext = PresentationServiceLocator.Current.SiteContext;

                HttpContext context = commerceContext.CurrentContext;
                if (context == null ||
                    context.Request == null ||
                    context.Response == null)
                {
                    CLTrace.Warning(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: CFId cookie cannot be isued because PresentationServiceLocator.Current.SiteContext.CurrentContext, PresentationServiceLocator.Current.SiteContext.CurrentContext.Request, or PresentationServiceLocator.Current.SiteContext.CurrentContext.Response is null.");
                    return;
                }

                if (IsCheckoutPage(context.Request, commerceContext.IsSecureConnection))
                {
                    var flowId = UserCookieHelper.GetCheckoutFlowId();
                    if (string.IsNullOrEmpty(flowId))
                    {
                        IssueCheckoutFlowIdCookie();
                    }
                    else
                    {
                        CLTrace.Diagnostic(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: no cookie will be issued because the user '{0}' already has a CFId cookie with value '{1}'.", context.User != null ? context.User.Identity.Name : System.Threading.Thread.CurrentPrincipal.Identity.Name, flowId);
                    }
                }
            }
        }

        /// <summary>
        /// Issues the checkout flow id cookie.
        /// </summary>
        protected virtual void IssueCheckoutFlowIdCookie()
        {
            string newCfId = NewCheckoutFlowId();
            UserCookieHelper.IssueCheckoutFlowIdCookie(newCfId);

            HttpContext context = PresentationServiceLocator.Current.SiteContext.CurrentContext;
            CLTrace.Information(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule:  Issuing a new CFId cookie with value '{0}' for user '{1}'", newCfId, context.User != null ? context.User.Identity.Name : System.Threading.Thread.CurrentPrincipal.Identity.Name);
        }

        /// <summary>
        /// Creates a new GUID to represent the CFID cookie value.
        /// </summary>
        /// <returns>A new GUID.</returns>
        protected virtual string NewCheckoutFlowId()
        {
            return Guid.NewGuid().ToString("B");
        }

        /// <summary>
        /// Determines whether the request for the specified <see cref="HttpRequest"/> is for the last page in the checkout process.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>A value indicating whether the request is for the last page of the checkout process.</returns>
        protected virtual bool IsLastCheckoutPage(HttpRequest request)
        {
            if (request == null ||
                CheckoutSteps.Count == 0)
            {
                return false;
            }

            if (PresentationServiceLocator.Current.BrandContext.SecurePageSettings.RequireSsl &&
                !PresentationServiceLocator.Current.SiteContext.IsSecureConnection)
            {
                return false;
            }

            if (!string.Equals(CheckoutSteps[CheckoutSteps.Count - 1], request.FilePath, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines if the request for the specified <see cref="HttpRequest"/> is for a checkout page.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="isSecureConnection">The is secure connection.</param>
        /// <returns>A value indicating whether the request is for a checkout page.</returns>
        /// <exception cref="InvalidOperationException">Exception thrown when the <see cref="HttpRequest"/> object is <c>null</c> or when requested page is not a valid checkout page.</exception>
        protected virtual bool IsCheckoutPage(HttpRequest request, bool isSecureConnection)
        {
            ParameterChecker.CheckForNull(request, "request");

            if (CheckoutSteps.Count == 0)
            {
                CLTrace.Diagnostic(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: No cookie will be issued because no checkout pages have been defined.");
                return false;
            }

            if (PresentationServiceLocator.Current.BrandContext.SecurePageSettings.RequireSsl &&
    !isSecureConnection)
            {
                CLTrace.Diagnostic(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: No cookie will be issued because the request for '{0}' is not secure.", request.FilePath);
                return false;
            }

            if (!CheckoutSteps.Contains(request.FilePath, StringComparer.OrdinalIgnoreCase))
            {
                CLTrace.Diagnostic(CLTraceSource.LogicalProcess, "CheckoutFlowIdValidationModule: No cookie will be issued because the request for '{0}' is not a checkout page.", request.FilePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the checkout steps defined for this site. The distinct value are returned as a read only list.
        /// </summary>
        /// <returns>A <see cref="ReadOnlyCollection{T}"/> of strings that represent the checkout steps, as returned from the store settings table.</returns>
        private ReadOnlyCollection<string> GetCheckoutSteps()
        {
            ISiteSettingsProvider siteSettingsProvider = PresentationServiceLocator.Current.SiteSettingProvider;

            List<SiteSettingsResponse> siteSettings = siteSettingsProvider.GetSiteSettings("CheckoutSteps");

            var distinctSettingValues =
                new SortedList<string, string>(StringComparer.OrdinalIgnoreCase);

            if (siteSettings != null)
            {
                foreach (SiteSettingsResponse siteSetting in siteSettings)
                {
                    distinctSettingValues.Add(siteSetting.Key, siteSetting.Value);
                }
            }

            var checkoutSteps = new List<string>();
            foreach (KeyValuePair<string, string> siteSetting in distinctSettingValues)
            {
                checkoutSteps.Add(siteSetting.Value);
            }

            return checkoutSteps.AsReadOnly();
        }
    }
}
