// Answers the Ajax requests of the web parts rendered with RenderWithAjax: /services/{group}/{template}[/{xslt}]
// with the JSON of the request parameters as body. It runs the template on the group's controller (which refuses
// sensitive templates in Ajax calls: 403) and answers the response as JSON, or as HTML through the XSLT named
// {xslt}.xslt in the configured renderFileLocation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;
using CommerceServerContrib.Web;

namespace ExampleSite
{
    public class ServicesHandler : IHttpHandler
    {
        /// <summary>
        /// The handler keeps no fields, so one instance can serve many requests.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // The path after "~/services/" is split on '/'. For example,
            // "~/services/Catalog/CategoryItems/list" gives group "Catalog", template
            // "CategoryItems" and XSLT "list". Without a third segment no XSLT is used.
            string[] parts = context.Request.AppRelativeCurrentExecutionFilePath.Substring("~/services/".Length).Split('/');
            string templateId = parts.Length > 1 ? parts[1] : null;
            string xslt = parts.Length > 2 ? parts[2] : null;
            // The group match ignores case, but the template id must equal a method Id exactly. An
            // unmatched group or template answers 404 with no body.
            ControllerInstance service = PresentationServiceLocator.Current.AvailableServices.FirstOrDefault(s =>
                string.Equals(s.GroupId, parts[0], StringComparison.OrdinalIgnoreCase) && s.Methods.Any(m => m.Id == templateId));
            if (service == null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            var parameters = new RequestTemplateParameterCollection();
            // An empty body leaves the parameter collection empty. Otherwise the body must be a
            // JSON array of parameters.
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            if (body.Length > 0)
            {
                parameters.Items = new JavaScriptSerializer().Deserialize<List<RequestTemplateParameter>>(body);
            }

            ServiceAdapterResponse<object> response;
            try
            {
                var controller = (IBaseController)PresentationServiceLocator.Current.GetImplementation(service.TypeReference);
                // Without an XSLT the controller is asked for JSON; with one it is asked for XML
                // to transform.
                response = controller.ProcessRequest(templateId, parameters, xslt == null ? "json" : "xml");
            }
            catch (InvalidOperationException exception)
            {
                context.Response.StatusCode = 403;
                // The exception message is HTML-encoded before it is written. Exceptions of other
                // types are not caught here.
                context.Response.Write(HttpUtility.HtmlEncode(exception.Message));
                return;
            }

            if (!response.Succeeded)
            {
                context.Response.StatusCode = 500;
                // Failed responses answer 500 with the error list serialised as JSON.
                context.Response.Write(new JavaScriptSerializer().Serialize(response.Errors));
            }
            else if (xslt == null)
            {
                context.Response.ContentType = "application/json";
                context.Response.Write(response.Value);
            }
            else
            {
                context.Response.ContentType = "text/html";
                // The XML is wrapped in a Root element so the stylesheet gets a single document
                // root. Trimming the trailing slash makes "/xslt/" and "list" give
                // "/xslt/list.xslt".
                context.Response.Write(RenderHelper.Transform(CommerceLiveConfiguration.Presentation.RenderFileLocation.TrimEnd('/') + "/" + xslt + ".xslt", "<Root>" + response.Value + "</Root>"));
            }
        }
    }
}
