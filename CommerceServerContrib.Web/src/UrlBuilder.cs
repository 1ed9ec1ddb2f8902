/*
 * A URL taken apart into what the web parts and helpers change: scheme, host and port, path and an
 * editable query string. A relative URL stays relative. ToString puts the parts back together.
 */
using System;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Builds URLs from the current request or a given URL.
	/// </summary>
	public class UrlBuilder
	{
		private string _scheme;
		private string _authority;
		private string _path;

		/// <summary>
		/// Initializes a new instance from an absolute or relative URL.
		/// </summary>
		public UrlBuilder(string url)
		{
			string rest = url ?? string.Empty;
			int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
			if (schemeEnd > 0)
			{
				_scheme = rest.Substring(0, schemeEnd);
				rest = rest.Substring(schemeEnd + 3);
				int pathStart = rest.IndexOfAny(new[] { '/', '?' });
				_authority = pathStart < 0 ? rest : rest.Substring(0, pathStart);
				rest = pathStart < 0 ? string.Empty : rest.Substring(pathStart);
			}

			int queryStart = rest.IndexOf('?');
			_path = queryStart < 0 ? rest : rest.Substring(0, queryStart);
			QueryList = new QueryStringCollection(queryStart < 0 ? string.Empty : rest.Substring(queryStart + 1));
		}

		/// <summary>
		/// Initializes a new instance from a URI.
		/// </summary>
		public UrlBuilder(Uri uri)
			: this(uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString)
		{
		}

		/// <summary>
		/// Gets a new builder over the URL of the current request.
		/// </summary>
		public static UrlBuilder CurrentUrl
		{
			get { return new UrlBuilder(PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.Url); }
		}

		/// <summary>
		/// Gets the query string parameters.
		/// </summary>
		public QueryStringCollection QueryList { get; private set; }

		/// <summary>
		/// Gets the file name of the page, such as "default.aspx".
		/// </summary>
		public string PageName
		{
			get { return _path.Substring(_path.LastIndexOf('/') + 1); }
		}

		/// <summary>
		/// Gets the scheme and authority, such as "http://shop.example:8080"; empty for a relative URL.
		/// </summary>
		public string UrlDomain
		{
			get { return _scheme == null ? string.Empty : _scheme + "://" + _authority; }
		}

		/// <summary>
		/// Gets the URL as a URI (relative when the URL is relative).
		/// </summary>
		public Uri Uri
		{
			get { return new Uri(ToString(), _scheme == null ? UriKind.Relative : UriKind.Absolute); }
		}

		/// <summary>
		/// Switches an absolute http URL to https when secure, and an https URL to http when not.
		/// </summary>
		public void ToggleScheme(bool secure)
		{
			if (_scheme != null && (_scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) || _scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)))
			{
				_scheme = secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
			}
		}

		/// <summary>
		/// Returns the whole URL.
		/// </summary>
		public override string ToString()
		{
			return UrlDomain + _path + QueryList;
		}
	}
}
