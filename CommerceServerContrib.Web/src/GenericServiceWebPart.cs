using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

using CommerceServer.Foundation.RequestTemplates;

using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Exceptions;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;

using System.Xml.Linq;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Generic web part that's used to perform all web serviced related functions.
	/// </summary>
	public class GenericServiceWebPart : BaseWebPart, IWebEditable, IGenericServiceWebPart
	{
		#region Instance Members

		/// <summary>
		/// The Controller instance that will be injected 
		/// into the part at run-time.
		/// </summary>
		private IBaseController _controllerInstance;

		/// <summary>
		/// Backing field for the <see cref="ControllerId"/> property.
		/// </summary>
		private string _controllerId;

		/// <summary>
		/// Backing field for the <see cref="RequestTemplateId"/> property.
		/// </summary>
		private string _requestTemplateId;

		/// <summary>
		/// Backing field for the <see cref="ValidationControllerId"/> property.
		/// </summary>
		private string _validationControllerId;

		/// <summary>
		/// Backing field for the <see cref="ValidationRequestTemplateId"/> property.
		/// </summary>
		private string _validationRequestTemplateId;

		/// <summary>
		/// Backing field for the <see cref="ParameterSettings"/> property.
		/// </summary>
		private string _parameterSettings;

		/// <summary>
		/// Backing field for the <see cref="IgnoreDesignTimeParameterConfiguration"/> property.
		/// </summary>
		private bool _ignoreDesignTimeConfig;

		/// <summary>
		/// Backing field for the <see cref="RenderWithAjax"/> property.
		/// </summary>
		private bool _renderAjax;

		/// <summary>
		/// Backing field for the <see cref="SortParameterSettings"/> property.
		/// </summary>
		private string _sortParameterSettings;

		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the identifier of the web service controller 
		/// that should be invoked for the current web service
		/// template.
		/// </summary>
		/// <value>The controller identifier.</value>
		[WebBrowsable(false)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_ControllerIdDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_ControllerIdDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public string ControllerId
		{
			get { return _controllerId; }
			set { _controllerId = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of the request template
		/// to invoke on the server-side controller.
		/// </summary>
		/// <value>The request template identifier.</value>
		[WebBrowsable(false)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_RequestTemplateIdDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_RequestTemplateIdDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public string RequestTemplateId
		{
			get { return _requestTemplateId; }
			set { _requestTemplateId = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of the web service controller 
		/// that should be invoked for validation of the current web service
		/// template.
		/// </summary>
		/// <value>The controller identifier.</value>
		[WebBrowsable(false)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_ValidationControllerIdDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_ValidationControllerIdDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public string ValidationControllerId
		{
            get { return _validationControllerId; }
			set { _validationControllerId = value; }
		}

		/// <summary>
		/// Gets or sets the identifier of the request template
		/// to invoke on the server-side controller for validation of the current web service
		/// template.
		/// </summary>
		/// <value>The request template identifier.</value>
		[WebBrowsable(false)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_ValidationRequestTemplateIdDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_ValidationRequestTemplateIdDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public string ValidationRequestTemplateId
		{
			get { return _validationRequestTemplateId; }
			set { _validationRequestTemplateId = value; }
		}

		/// <summary>
		/// Gets or sets the a semi-colon delimited list of string values that 
		/// determine the source configuration of all the values to be passed
		/// to the configured request template as paramters.
		/// </summary>
		/// <value>The parameter settings.</value>
		[WebBrowsable(false)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_ParameterSettingsDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_ParameterSettingsDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public string ParameterSettings
		{
			get { return _parameterSettings; }
			set { _parameterSettings = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether design time parameter configuration should be ignored.
		/// </summary>
		/// <remarks>
		/// When this field is set to true, the RequestTemplateParameterCollection passed to the service 
		/// will not be populated from the parameter settings, meaning that the request is to be completely configured within the
		/// context of content targeting.
		/// </remarks>
		/// <value>
		///	<c>true</c> if design time paramter configuration should be ignored; otherwise, <c>false</c>.
		/// </value>
		[WebBrowsable(false)]
		[DefaultValue(true)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_IgnoreDesignTimeParameterConfigurationDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_IgnoreDesignTimeParameterConfigurationDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.RequestTemplateInformation)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool IgnoreDesignTimeParameterConfiguration
		{
			get { return _ignoreDesignTimeConfig; }
			set { _ignoreDesignTimeConfig = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance of the GenericServiceWebPart is to be rendererd using an Ajax call instead of being 
		/// rendered server side.
		/// </summary>
		/// <value><c>true</c> if this instance is to be rendered using an Ajax call; otherwise, <c>false</c>.</value>
		[WebBrowsable(true)]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_RenderWithAjaxDisplayName")]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_RenderWithAjaxDescription")]
		[LocalizedWebCategory(CommonPropertyCategories.Advanced)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool RenderWithAjax
		{
			get { return _renderAjax; }
			set { _renderAjax = value; }
		}

		/// <summary>
		/// Gets or sets the sort parameter settings.
		/// </summary>
		/// <value>The sort parameter settings.</value>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		[LocalizedWebCategory(CommonPropertyCategories.Advanced)]
		[LocalizedWebDescription("CommerceLive", "WebPartProperty_SortParameterSettingsDescription")]
		[LocalizedWebDisplayName("CommerceLive", "WebPartProperty_SortParameterSettingsDisplayName")]
		[DefaultValue(false)]
		public string SortParameterSettings
		{
			get { return _sortParameterSettings; }
			set { _sortParameterSettings = value; }
		}
		#endregion

		#region IWebEditable Members

		/// <summary>
		/// This part's implementation of the is provided so that tool parts can expose editable properties in a standard to the Page Developer. 
		/// </summary>
		/// <see cref="IWebEditable.WebBrowsableObject"/>
		object IWebEditable.WebBrowsableObject
		{
			get { return this; }
		}

		#endregion

		#region Protected Properties
		/// <summary>
		/// Gets or sets a value indicating whether all parameter values have been resolved.
		/// </summary>
		/// <value><c>true</c> if all parameter values have been resolved; otherwise, <c>false</c>.</value>
		protected bool AllParameterValuesRetrieved { get; set; }

		#endregion	

		#region Protected Methods

		#region IWebPart Overrides
		/// <summary>
		/// Setups the editor parts.  This method is called as a part of the base WebPart's OnLoad event.
		/// </summary>
		/// <see cref="BaseWebPart.SetupEditorParts"/>
		protected override EditorPartCollection SetupEditorParts()
		{
			EditorPartCollection collection = base.SetupEditorParts();

			List<EditorPart> parts = new List<EditorPart>();
			ServiceEditorPart serviceTemplateEditorPart = new ServiceEditorPart
			{
				ID = "serviceTemplateEditorPart"
			};

			parts.Add(serviceTemplateEditorPart);

			foreach (EditorPart part in collection)
			{
				parts.Add(part);
			}


			return new EditorPartCollection(parts);
		}

		/// <summary>
		/// OnInit Overrides.
		/// </summary>
		/// <see cref="BaseWebPart.OnInit"/>
		/// <param name="e">OnInit arguments</param>
		protected override void OnInit(EventArgs e)
		{
			if (CurrentPage != null)
			{
				CurrentPage.PreLoad += PagePreload;
			}

			base.OnInit(e);
		}

		/// <summary>
		/// Overrides Web Controls OnLoad Event
		/// </summary>
		/// <param name="e">The event args</param>
		protected override void OnLoad(EventArgs e)
		{
			if (RenderWithAjax)
			{
				// Render with Ajax flag has been enabled, so create the necessary markup for 
				// jQuery to render and parse the results
				if (InDisplayMode && !String.IsNullOrEmpty(ControllerId) && !String.IsNullOrEmpty(RequestTemplateId))
				{
					// The controller and request template fields have been filled out, proceed with processing the request with jquery

					// WebPart object initialization
					ControllerInstance controller = PresentationServiceLocator.Current.AvailableServices.Where(s => s.Id == ControllerId).FirstOrDefault();

					AllParameterValuesRetrieved = true;

					// Handle Dependency Injection of the Parameters Property
					if (!String.IsNullOrEmpty(ParameterSettings))
					{
						RequestTemplateParameterCollection parameters = PopulateParameters();

						// if we have values in the parameter collection
						if (parameters != null)
						{
							JsonData = SerializationHelper.Serialize(parameters.Items, "json");
						}
						else
						{
							AllParameterValuesRetrieved = false;
						}
					}
					else
					{
						// no population of the parameters is required, just serialize them directly
						RequestTemplateParameterCollection parameters = PopulateParameters();
						JsonData = SerializationHelper.Serialize(parameters.Items, "json");
					}


					if (AllParameterValuesRetrieved && controller != null)
					{
						// All parameter vales have been totally resolved, format the Ajax request Url 
						PostBackLocation = "/services/" + controller.GroupId + "/" + RequestTemplateId;
						if (!String.IsNullOrEmpty(XsltUri))
						{
							// This part may also have a specific XSLT that should be processed, take the file name of the XSLT only (w/o extension) first.
							int startPos = XsltUri.LastIndexOfAny(new[] { '\\', '/' }) + 1;
							int endPos = XsltUri.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
							string xsltPart = XsltUri.Substring(startPos, (endPos - startPos));

							// Only post back to the server with the formatter
							if (!String.IsNullOrEmpty(xsltPart))
							{
								PostBackLocation = PostBackLocation + "/" + xsltPart;
							}
						}
					}
				}
			}
			else
			{
				// Render in traditional on-premise fashion
				base.OnLoad(e);
			}
		}

		/// <summary>
		/// Renders the Web Part.
		/// </summary>
		/// <see cref="Control.Render"/>
		/// <param name="writer">The HTML7TextWriter used to write out the places</param>
		protected override void Render(HtmlTextWriter writer)
		{
			if (InDisplayMode && !RenderWithAjax)
			{
				base.Render(writer);
			}
		}

		/// <summary>
		/// Gets the data to be used when rendering the control.
		/// </summary>
		/// <remarks>
		/// This method is called during the creation of the rendering objects
		/// and if the part is in a state where it should render it's data.
		/// </remarks>
		/// <returns>The data object</returns>
		protected override object GetData()
		{
			if (!RenderWithAjax && IsValid())
			{
				return GetServiceResponse(RenderMode);
			}
			return null;
		}

		/// <summary>
		/// Determines whether this instance is valid.
		/// </summary>
		/// <remarks>
		/// Combines the base validation with the check that all parameter values 
		/// have been retrieved.
		/// </remarks>
		/// <returns>
		/// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsValid()
		{
			return base.IsValid() && AllParameterValuesRetrieved;
		}

		#endregion

		/// <summary>
		/// Handles the PreLoad event of the Page control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void PagePreload(object sender, EventArgs e)
		{
			// Queue up the service call request only when all of the conditions have been met
			if (InDisplayMode && !RenderWithAjax && !this.IsDataInCache())
			{ 				
				// Initialize the service call
				this.QueueUpServiceRequest();
			}
		}

		/// <summary>
		/// Gets the validation rules.
		/// </summary>
		/// <returns>The validation rules serialized in JSON format.</returns>
		protected override object GetValidationRules()
		{
			object validationRulesList = new Object();

			if (_controllerInstance != null)
			{
				validationRulesList = _controllerInstance.TemplateController.GetTemplateValidationRules(ValidationRequestTemplateId).Value;
			}

			// Serialize the rules in JSON format to be outputed to the view
			return SerializationHelper.Serialize(validationRulesList, "json");
		}

		/// <summary>
		/// Queues up a request for services. 
		/// </summary>
		/// <remarks>
		/// Should be called before all other human recognizable content is rendered in the page.
		/// </remarks>
		protected virtual void QueueUpServiceRequest()
		{
			if (!String.IsNullOrEmpty(ControllerId) && !String.IsNullOrEmpty(RequestTemplateId))
			{
				// Convention based service method find and execute
				ControllerInstance controller = PresentationServiceLocator.Current.AvailableServices.Where(s => s.Id == ControllerId).FirstOrDefault();
				if (controller != null)
				{

					// found the controller that needs to be invoked for this request template, gets it methods.
					ClientRequestTemplateCollection availableMethods = controller.Methods;

					// Find the method that we need to use based on the RequestTemplateId
					ClientRequestTemplate method = availableMethods.Where(mi => mi.Id == RequestTemplateId).FirstOrDefault();
					RequestTemplateParameterCollection parameters = new RequestTemplateParameterCollection();

					// if it has a value
					if (method != null && !String.IsNullOrEmpty(method.Id))
					{
						// retrieve the service instance
						_controllerInstance = PresentationServiceLocator.Current.GetImplementation(controller.TypeReference) as IBaseController;

						if (!IgnoreDesignTimeParameterConfiguration)
						{
							// The design time parameter configuration is in use, so the query parameters
							// are populated from the configured parameter settings.
							parameters = PopulateParameters();
							AllParameterValuesRetrieved = (parameters != null && parameters.Count > 0) || String.IsNullOrEmpty(ParameterSettings); // Needed for the else-if case when 
							// PopulateParameters returns null because the user may not have identified any parameters to populate

							if (AllParameterValuesRetrieved)
							{
								// Determine the type of request that should be processed
								DecideRequestType(parameters, RenderMode);
							}
						}
						else
						{
							AllParameterValuesRetrieved = true;
							// Determine the type of request that should be processed
							DecideRequestType(parameters, RenderMode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides the type of request that should be processed.
		/// </summary>
		/// <param name="parameters">The parameters to use for the request.</param>
		/// <param name="mode">The render mode.</param>
		protected virtual void DecideRequestType(RequestTemplateParameterCollection parameters, RenderModes mode)
		{
			if (mode == RenderModes.Xslt)
			{
				_controllerInstance.QueueRequest(this.RequestTemplateId, parameters);
			}
			else
			{
				_controllerInstance.QueueRequest(this.RequestTemplateId, parameters, "object");
			}
		}

		/// <summary>
		/// Gets the service response.
		/// </summary>
		/// <returns>An XDocument containing response from service controller.</returns>
		/// <see cref="GenericServiceWebPart.GetServiceResponse(RenderModes)"/>
		/// <returns>The service response.</returns>
		[Obsolete("Please use GetRenderExtensionObjects(RenderModes mode) instead, GetServiceResponse() will be removed in the next version.")]
		protected virtual List<XDocument> GetServiceResponse()
		{
			return GetServiceResponse(RenderModes.Xslt) as List<XDocument>;
		}

		/// <summary>
		/// Gets the service response.
		/// </summary>
		/// <returns></returns>
		protected virtual object GetServiceResponse(RenderModes mode)
		{
			if (_controllerInstance != null)
			{
				// No Services error should be thrown because this request should always return at least 
				// one type of output (i.e. a Catalog set)
				ServiceAdapterResponse<object> serviceResponse = _controllerInstance.ProcessRequest();
				List<XDocument> serviceResults = new List<XDocument>();

				string data = serviceResponse.Value as string;
				List<ServiceAdapterErrorInfo> errors = serviceResponse.Errors;

				if (!serviceResponse.Succeeded)
				{
					CommerceLiveExceptionManager.HandleServiceAdapterErrors(serviceResponse, true);
				}

				if (mode == RenderModes.Xslt)
				{
					if (!String.IsNullOrEmpty(data))
					{
						serviceResults.Add(XDocument.Parse(data));
					}

					// also return the errors (if any)
					if (errors != null && errors.Count > 0)
					{
						string errorMarkup = SerializationHelper.Serialize(serviceResponse.Errors, "xml");
						serviceResults.Add(XDocument.Parse(errorMarkup));
					}

					return serviceResults;
				}
				else
				{
					return serviceResponse;
				}
			}
			return null;
		}

		/// <summary>
		/// Populates the parameters that will be used in the request template, IBaseController call.
		/// </summary>
		/// <returns>The populated RequestTemplateParameterCollection.</returns>
		protected virtual RequestTemplateParameterCollection PopulateParameters()
		{
			RequestTemplateParameterCollection parameters = new RequestTemplateParameterCollection();

			if (String.IsNullOrEmpty(ParameterSettings))
			{
				return parameters;
			}

			IList<ParameterSelection> parameterList = SerializationHelper.Deserialize<List<ParameterSelection>>(ParameterSettings, "xml");

			foreach (ParameterSelection parameter in parameterList)
			{
				// Create a parameter type and invoke the GetParameterValue
				IParameterType parameterType;
				parameterType = PresentationServiceLocator.Current.GetImplementation(Type.GetType(parameter.SetType)) as IParameterType;

				// Determine the parameter type
				if (parameterType != null)
				{
					string paramVal;
					try
					{
						// Get the parameter value
						paramVal = Convert.ToString(parameterType.GetParameterValue(parameter.ContextValue), CultureInfo.InvariantCulture);

						// if the parameter value is empty, use the default
						if (String.IsNullOrEmpty(paramVal))
						{
							paramVal = parameter.DefaultValue;
						}

						if (!String.IsNullOrEmpty(paramVal))
						{
							parameters.Add(new RequestTemplateParameter(parameter.Id, paramVal));
						}
					}
					catch (ParameterValueNotFoundException exc)
					{
						// Handle the exception and see if it is critical
						// Get the parameter value
						paramVal = parameter.DefaultValue;

						// if the parameter value is empty, throw an error
						if (String.IsNullOrEmpty(paramVal))
						{
							CommerceLiveExceptionManager.HandleException(exc);
						}
						else
						{
							parameters.Add(new RequestTemplateParameter(parameter.Id, paramVal));
						}
					}
				}
			}

			// if the parameter value collection is empty, return null
			if (parameters.Count == 0)
			{
				return null;
			}

			// determine if the user is sorting our catalog set results
			if (!String.IsNullOrEmpty(SortParameterSettings))
			{
				// Deserialize it into an object
				SortParameterSelection param = SerializationHelper.Deserialize<SortParameterSelection>(SortParameterSettings, "xml");
				if (param != null)
				{
					// add the sort parameter values
					if (param.ConfigurationType == SortConfiguration.Static)
					{
						RequestTemplateParameter sortParameter = new RequestTemplateParameter
						{
							Key = param.ParameterId,
							Value = param.Order
						};
						parameters.Add(sortParameter);
					}
					else if (param.ConfigurationType == SortConfiguration.Dynamic)
					{
						string parameterIdVariable = GetQueryStringValue(param.ParameterIdQueryString);
						string parameterOrderVariable = GetQueryStringValue(param.OrderQueryString);

						if (!String.IsNullOrEmpty(parameterIdVariable) && !String.IsNullOrEmpty(parameterOrderVariable))
						{
							try
							{
								RequestTemplateParameter sortParameter = new RequestTemplateParameter
								{
									Key = parameterIdVariable,
									Value = Enum.Parse(typeof(SortOrder), parameterOrderVariable)
								};
								parameters.Add(sortParameter);
							}
							catch (ArgumentException argExc)
							{
								CommerceServer.Foundation.CLTrace.Error(CommerceServer.Foundation.CLTraceSource.FrameworkSource, ClientFrameworkResources.InvalidSortOrder);
								CommerceLiveExceptionManager.HandleException(argExc);
							}
						}
					}
				}
			}

			return parameters;
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Gets the query string value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		private string GetQueryStringValue(string key)
		{
			string queryStringValue = PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.QueryString[key];
			return (!String.IsNullOrEmpty(key)) ? queryStringValue : String.Empty;
		}
		#endregion
	}
}
