/*
 * Attaches a localized friendly name and area to a class, both read from the resource provider
 * when the attribute is constructed.
 */
using System;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Custom attribute to specify the a type friendly name and area, used within the UrlDispatchExtension.
	/// Usage: [FriendlyName("ProductResourceString", "ProductNameKey")]
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class FriendlyNameAttribute : Attribute
	{
		private string _name;
		private string _area;		

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="resource">Resource set name</param>
		/// <param name="key">Key to resource string</param>
		public FriendlyNameAttribute(string resource, string key)
		{
			ParameterChecker.CheckForNullOrEmpty(resource, "resource");
			ParameterChecker.CheckForNullOrEmpty(key, "key");

			IResourceProvider resourceProvider = PresentationServiceLocator.Current.ResourceProvider;
			// Without a resource provider, Name and Area stay null rather than causing a failure.
			if (resourceProvider == null)
				return;

			// get value from resource provider
			_name = resourceProvider.GetResource(resource, key);
			// The area uses the same resource set with "_Area" appended to the key, e.g. key
			// "ProductNameKey" reads "ProductNameKey_Area".
			_area = resourceProvider.GetResource(resource, key + "_Area");			
		}

		/// <summary>
		/// Friendly name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Area
		/// </summary>
		public string Area
		{
			get
			{
				return _area;
			}
		}

	}
}
