/*
 * Base of the web parts: settings every part shares (view files, render mode, authorization role,
 * XSLT parameters, output caching), and the rendering of the part's data through RenderHelper,
 * either as an XSLT over the responses wrapped in one <Root> element or as an ASCX view. Mono's
 * System.Web has no WebPartManager: without one the part counts as being in display mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Exceptions;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Base class of the web parts that render data through an XSLT or an ASCX view.
	/// </summary>
	public abstract class BaseWebPart : WebPart, ICacheableWebPart
	{
		private RenderModes? _resolvedRenderMode;

		#region Personalizable Properties

		/// <summary>Gets or sets the path of the XSLT that renders the part's data.</summary>
		[WebBrowsable(true)]
		[Personalizable(PersonalizationScope.Shared)]
		public string XsltUri { get; set; }

		/// <summary>Gets or sets the path of the ASCX view (a <see cref="BaseControl"/>) that renders the part's data.</summary>
		[WebBrowsable(true)]
		[Personalizable(PersonalizationScope.Shared)]
		public string AscxUri { get; set; }

		/// <summary>Gets or sets the render mode; Auto takes the first of the configured preferredRenderTypes whose view file exists.</summary>
		[WebBrowsable(true)]
		[Personalizable(PersonalizationScope.Shared)]
		public RenderModes RenderMode
		{
			get
			{
				if (_resolvedRenderMode == null)
				{
					_resolvedRenderMode = ResolveRenderMode(StoredRenderMode);
				}

				return _resolvedRenderMode.Value;
			}

			set
			{
				StoredRenderMode = value;
				_resolvedRenderMode = null;
			}
		}

		/// <summary>Gets or sets the role name handed to the authorization evaluator before the part renders.</summary>
		[WebBrowsable(true)]
		[Personalizable(PersonalizationScope.Shared)]
		public string AuthorizationRoleName { get; set; }

		/// <summary>Gets or sets the XSLT parameters: an XML list of <see cref="ParameterSelection"/>.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public string XsltParameterSettings { get; set; }

		/// <summary>Gets or sets whether the rendered output is cached.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool CacheContent { get; set; }

		/// <summary>Gets or sets whether the cache key holds the page URL.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool CacheKeyShouldIncludeUrl { get; set; }

		/// <summary>Gets or sets whether the cache key holds only the chosen query strings instead of the whole URL.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool CacheWithSpecificQueryStrings { get; set; }

		/// <summary>Gets or sets how long a cached output lives; none or zero: until the cache drops it.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public TimeSpan? CacheExpiration { get; set; }

		/// <summary>Gets or sets the chosen query strings: an XML list of <see cref="ParameterSelection"/> whose Ids are query string provider keys.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public string CacheQueryStringSettings { get; set; }

		/// <summary>Gets or sets whether the service response is cached instead of the rendered output.</summary>
		[WebBrowsable(false)]
		[Personalizable(PersonalizationScope.Shared)]
		public bool CacheResponseContent { get; set; }

		#endregion

		/// <summary>Gets or sets the JSON of the request parameters of a part rendered with Ajax.</summary>
		public string JsonData { get; set; }

		/// <summary>Gets or sets the URL a part rendered with Ajax posts its request to.</summary>
		public string PostBackLocation { get; set; }

		/// <summary>Gets the page of the part.</summary>
		protected Page CurrentPage
		{
			get { return Page; }
		}

		/// <summary>Gets whether the page shows its parts for browsing (always so without a web part manager).</summary>
		protected bool InDisplayMode
		{
			get { return typeof(WebPart).GetProperty("WebPartManager") == null || IsManagerInBrowseMode(); }
		}

		private RenderModes StoredRenderMode { get; set; }

		#region Protected Methods

		/// <inheritdoc />
		public override EditorPartCollection CreateEditorParts()
		{
			return SetupEditorParts();
		}

		/// <summary>Creates the editor parts of the part: caching and XSLT parameters.</summary>
		protected virtual EditorPartCollection SetupEditorParts()
		{
			return new EditorPartCollection(new EditorPart[]
			{
				new CachingEditorPart { ID = "cachingEditorPart" },
				new XsltParameterEditorPart { ID = "xsltParameterEditorPart" }
			});
		}

		/// <summary>Gets the data the part renders: a list of XDocument for XSLT, a response for ASCX.</summary>
		protected virtual object GetData()
		{
			return null;
		}

		/// <summary>Gets the validation rules of the part's request template.</summary>
		protected virtual object GetValidationRules()
		{
			return null;
		}

		/// <summary>Determines whether the part has what it needs to render and the user may see it.</summary>
		protected virtual bool IsValid()
		{
			string view = RenderMode == RenderModes.Xslt ? XsltUri : RenderMode == RenderModes.Ascx ? AscxUri : null;
			IAuthorizationEvaluator evaluator = PresentationServiceLocator.Current.AuthorizationEvaluator;
			return !string.IsNullOrEmpty(view) && (evaluator == null || evaluator.EvaluateAuthorization(AuthorizationRoleName));
		}

		/// <summary>Determines whether the output cache holds this part's output or response.</summary>
		protected bool IsDataInCache()
		{
			CacheContext context = GetCacheContext();
			return GetCachedEntry(context, context == null ? null : GetCacheKey()) != null;
		}

		/// <inheritdoc />
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			if (!string.IsNullOrEmpty(PostBackLocation) && CurrentPage != null)
			{
				// Posts the request parameters and puts the answer where the script stands.
				string script = string.Format(CultureInfo.InvariantCulture,
					"<script type=\"text/javascript\">(function (s) {{ var x = new XMLHttpRequest(); x.open('POST', {1}); x.onload = function () {{ var d = document.createElement('div'); d.id = '{0}'; d.innerHTML = x.responseText; s.parentNode.insertBefore(d, s); }}; x.send({2}); }})(document.currentScript);</script>",
					ClientID, SerializationHelper.Serialize(PostBackLocation, StringConstants.OutputTypeJson), SerializationHelper.Serialize(JsonData ?? "[]", StringConstants.OutputTypeJson));
				CurrentPage.ClientScript.RegisterStartupScript(GetType(), ClientID, script);
			}
		}

		/// <summary>Renders the part's data (from the output cache when it holds it).</summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if (!IsValid())
			{
				return;
			}

			CacheContext context = GetCacheContext();
			string cacheKey = context == null ? null : GetCacheKey();
			Tuple<DateTime, object> cached = GetCachedEntry(context, cacheKey);
			if (cached != null && !CacheResponseContent)
			{
				writer.Write((string)cached.Item2);
				return;
			}

			object data = cached != null ? cached.Item2 : GetData();
			if (data == null)
			{
				return;
			}

			StringWriter output = new StringWriter(CultureInfo.InvariantCulture);
			if (RenderMode == RenderModes.Xslt)
			{
				StringBuilder xml = new StringBuilder(StringConstants.XmlElementStartOpen + StringConstants.XmlRootNodeName + StringConstants.XmlElementStartClose);
				foreach (XDocument document in (List<XDocument>)data)
				{
					xml.Append(document.Root);
				}

				xml.Append(StringConstants.XmlElementEndOpen + StringConstants.XmlRootNodeName + StringConstants.XmlElementEndClose);
				output.Write(RenderHelper.Transform(XsltUri, xml.ToString(), GetRenderArguments()));
			}
			else
			{
				RenderHelper.Render(AscxUri, new List<object> { data }, GetRenderArguments(), new HtmlTextWriter(output), CurrentPage);
			}

			if (cached == null)
			{
				AddToCache(context, cacheKey, CacheResponseContent ? data : output.ToString());
			}

			writer.Write(output.ToString());
		}

		/// <summary>Builds the render arguments from the XSLT parameter settings.</summary>
		protected virtual RenderArgumentBuilder GetRenderArguments()
		{
			RenderArgumentBuilder arguments = new RenderArgumentBuilder();
			if (string.IsNullOrEmpty(XsltParameterSettings))
			{
				return arguments;
			}

			foreach (ParameterSelection parameter in SerializationHelper.Deserialize<List<ParameterSelection>>(XsltParameterSettings, StringConstants.OutputTypeXml))
			{
				IParameterType parameterType = PresentationServiceLocator.Current.GetImplementation(Type.GetType(parameter.SetType)) as IParameterType;
				object value = null;
				try
				{
					value = parameterType != null ? parameterType.GetParameterValue(parameter.ContextValue) : null;
				}
				catch (ParameterValueNotFoundException)
				{
				}

				if (value == null || string.IsNullOrEmpty(value.ToString()))
				{
					value = parameter.DefaultValue ?? string.Empty;
				}

				arguments.Parameters.Add(new RenderParameter(parameter.Id, string.Empty, value), true);
			}

			return arguments;
		}

		/// <summary>Builds the output cache key: part, chosen query strings or the URL.</summary>
		protected virtual string GetCacheKey()
		{
			string key = UniqueID;
			if (CacheKeyShouldIncludeUrl)
			{
				UrlBuilder url = UrlBuilder.CurrentUrl;
				if (CacheWithSpecificQueryStrings && !string.IsNullOrEmpty(CacheQueryStringSettings))
				{
					IQueryStringProvider provider = PresentationServiceLocator.Current.GetImplementation<IQueryStringProvider>();
					key += "|" + url.Uri.AbsolutePath;
					foreach (ParameterSelection selection in SerializationHelper.Deserialize<List<ParameterSelection>>(CacheQueryStringSettings, StringConstants.OutputTypeXml))
					{
						string name = provider.GetQueryString(selection.Id).QueryParameterKey;
						key += "|" + name + "=" + url.QueryList[name];
					}
				}
				else
				{
					key += "|" + url;
				}
			}

			ICacheKeyProvider keyProvider = PresentationServiceLocator.Current.GetImplementation<ICacheKeyProvider>();
			return keyProvider != null ? key + "|" + keyProvider.GetCacheKey() : key;
		}

		#endregion

		#region Private Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsManagerInBrowseMode()
		{
			return WebPartManager == null || WebPartManager.DisplayMode == WebPartManager.BrowseDisplayMode;
		}

		private RenderModes ResolveRenderMode(RenderModes mode)
		{
			if (mode != RenderModes.Auto)
			{
				return mode;
			}

			PresentationConfigurationSection section = CommerceLiveConfiguration.Presentation;
			string preferred = section != null ? section.PreferredRenderTypes : null;
			foreach (string name in (preferred ?? string.Empty).Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				RenderModes candidate;
				if (Enum.TryParse(name, true, out candidate) &&
					((candidate == RenderModes.Xslt && !string.IsNullOrEmpty(XsltUri) && RenderHelper.XsltFileExists(XsltUri)) ||
					(candidate == RenderModes.Ascx && !string.IsNullOrEmpty(AscxUri) && File.Exists(PresentationServiceLocator.Current.SiteContext.MapFilePath(AscxUri)))))
				{
					return candidate;
				}
			}

			return RenderModes.None;
		}

		private CacheContext GetCacheContext()
		{
			CacheContext context = CacheContent ? PresentationCacheSettings.GetCacheContext(CacheConstants.WebPartOutputCache) : null;
			return context != null && context.IsCachingEnabled ? context : null;
		}

		private Tuple<DateTime, object> GetCachedEntry(CacheContext context, string cacheKey)
		{
			if (context == null)
			{
				return null;
			}

			Tuple<DateTime, object> entry = PresentationServiceLocator.Current.CacheProvider(context.CacheType)
				.GetData<Tuple<DateTime, object>>(PresentationServiceLocator.Current.BrandContext.Name, context.CacheName, cacheKey);
			return entry != null && entry.Item1 > DateTime.UtcNow ? entry : null;
		}

		private void AddToCache(CacheContext context, string cacheKey, object value)
		{
			if (context != null)
			{
				DateTime expires = CacheExpiration.HasValue && CacheExpiration.Value > TimeSpan.Zero ? DateTime.UtcNow + CacheExpiration.Value : DateTime.MaxValue;
				PresentationServiceLocator.Current.CacheProvider(context.CacheType)
					.AddData(PresentationServiceLocator.Current.BrandContext.Name, context.CacheName, cacheKey, Tuple.Create(expires, value));
			}
		}

		#endregion
	}
}
