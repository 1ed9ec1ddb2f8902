using System;
using CommerceServer.Foundation;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;
using Microsoft.Practices.ServiceLocation;

namespace CommerceServerContrib.Web.Controllers
{
    /// <summary>
    /// Base class for all presentation controllers, providing all of the methods necessary to perform basic operations against a service adapter
    /// </summary>
    /// <typeparam name="TRequestTemplateController">The request template controller.
    /// </typeparam>
    public class BaseController<TRequestTemplateController> : IBaseController
        where TRequestTemplateController : IRequestTemplateController
    {
        /// <summary>
        /// The request template controller.
        /// </summary>
        private TRequestTemplateController _requestTemplateController;

        /// <summary>
        /// The group id.
        /// </summary>
        private string _groupId;

        /// <summary>
        /// The display name.
        /// </summary>
        private string _displayName;

        /// <summary>
        /// Gets the template controller.
        /// </summary>
        public IRequestTemplateController TemplateController
        {
            get
            {
                if (this._requestTemplateController == null)
                {
                    this._requestTemplateController = PresentationServiceLocator.Current.GetImplementation<TRequestTemplateController>();
                }

                return this._requestTemplateController;
            }
        }

        /// <summary>
        /// Gets or sets GroupId.
        /// </summary>
        public virtual string GroupId
        {
            get
            {
                if (string.IsNullOrEmpty(this._groupId))
                {
                    this._groupId = ClientFrameworkResources.ResourceManager.GetString(this.GetType().Name + "_GroupId");
                }

                return this._groupId;
            }

            set
            {
                this._groupId = value;
            }
        }

        /// <summary>
        /// Gets or sets DisplayName.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(this._displayName))
                {
                    this._displayName = ClientFrameworkResources.ResourceManager.GetString(this.GetType().Name + "_DisplayName");
                }

                return this._displayName;
            }

            set
            {
                this._displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the query id.
        /// </summary>
        /// <value>The query id.</value>
        protected string QueryId { get; set; }

        /// <summary>
        /// Gets or sets the output.
        /// </summary>
        /// <value>The output.</value>
        protected string Output { get; set; }

        /// <summary>
        /// Queues the request for retrieving.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <param name="parameters">The parameters.</param>
        public virtual void QueueRequest(string templateId, RequestTemplateParameterCollection parameters)
        {
            this.ValidateRequest(templateId, parameters);
            this.QueueRequest(templateId, parameters, "xml");
        }

        /// <summary>
        /// Queues the request for retrieving.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="outputType">The output type.</param>
        public virtual void QueueRequest(string templateId, RequestTemplateParameterCollection parameters,
            string outputType)
        {
            ParameterChecker.CheckForNullOrEmpty(templateId, "templateId");
            ParameterChecker.CheckForNullOrEmpty(this.GroupId, "GroupId");
            ParameterChecker.CheckForNull(outputType, "outputType");

            this.ValidateRequest(templateId, parameters);

            this.Output = outputType;
            IServiceAdapter serviceAdapter = PresentationTypeLoader.ServiceAdapter;

            // request queued
            this.QueryId = serviceAdapter.QueueRequest(templateId, parameters, outputType);
        }

        /// <summary>
        /// Processes requests added since the last time a call was made to QueueRequest.
        /// </summary>
        /// <returns>
        /// ServiceAdapterResponse&lt;object&gt;.
        /// </returns>
        public virtual ServiceAdapterResponse<object> ProcessRequest()
        {
            ParameterChecker.CheckForNullOrEmptyProperty(this.QueryId, this, "QueryId");
            IServiceAdapter serviceAdapter = PresentationTypeLoader.ServiceAdapter;

            // response
            var response = serviceAdapter.RetrieveResponse(this.QueryId);

            // service adapter retrieved a response with specific name
            this.QueryId = null;
            return response;
        }

        /// <summary>
        /// Processes a single request immediately. 
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="outputType">The output type.</param>
        /// <returns>
        /// ServiceAdapterResponse&lt;object&gt;.
        /// </returns>
        public virtual ServiceAdapterResponse<object> ProcessRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType)
        {
            ParameterChecker.CheckForNullOrEmpty(templateId, "templateId");
            ParameterChecker.CheckForNullOrEmpty(this.GroupId, "GroupId");
            ParameterChecker.CheckForNull(outputType, "outputType");

            this.ValidateRequest(templateId, parameters);

            IServiceAdapter serviceAdapter = PresentationTypeLoader.ServiceAdapter;

            // response
            return serviceAdapter.ProcessRequest(templateId, parameters, outputType);
        }

        /// <summary>
        /// Adds a new item to the parameters collection or replaces an existing item.
        /// </summary>
        /// <param name="key">
        /// The key of the parameter to add
        /// </param>
        /// <param name="value">
        /// The value of the parameter to add
        /// </param>
        /// <param name="parameters">
        /// The parameters to either add or replace the parameter
        /// </param>
        protected void AddValueToDictionary(string key, object value, RequestTemplateParameterCollection parameters)
        {
            ParameterChecker.CheckForNull(parameters, "parameters");

            if (!parameters.Contains(key))
            {
                var item = new RequestTemplateParameter(key, value);
                parameters.Add(item);
            }
            else
            {
                parameters[key].Value = value;
            }
        }

        /// <summary>
        /// This method is responsible for valdiating the query before processing it.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <param name="parameters">The parameters.</param>
        private void ValidateRequest(string templateId, RequestTemplateParameterCollection parameters)
        {
            var siteContext = PresentationServiceLocator.Current.SiteContext;
            var template = this.TemplateController.GetRequestTemplate(templateId);

            if (siteContext.IsAjaxCall)
            {
                if (template.ContainsSensitiveData != null && (bool)template.ContainsSensitiveData)
                {
                    throw new InvalidOperationException(ClientFrameworkResources.RTSensitiveDataException);
                }

                if (!template.GroupName.Equals(this.GroupId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException(ClientFrameworkResources.RTAssociatedControllerException);
                }
            }
        }
    }
}
