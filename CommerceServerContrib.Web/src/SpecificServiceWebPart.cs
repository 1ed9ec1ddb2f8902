using System;

using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// The Generic Service Type WebPart responsible for hosting specific services.
	/// <remarks>
	/// This template is understood will have the ability to render data from a specific service.
	/// </remarks>
	/// </summary>
	public class SpecificServiceWebPart<T> : BaseWebPart where T : IBaseController
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the web part's service controller.
		/// </summary>
		/// <value>The service representative should handle all communication with the
		/// service and return results to the web part.</value>
		public T Controller { get; set; }

		#endregion


		#region Protected Methods

		#region IWebPart Overrides

		/// <summary>
		/// Initializes the web part.
		/// </summary>
		/// <remarks>Calls <see cref="InjectDependencies"/>.</remarks>
		/// <param name="e">Event args.</param>
		protected override void OnInit(EventArgs e)
		{
			InjectDependencies();
			base.OnInit(e);
		}

		#endregion

		/// <summary>
		/// Injects the dependencies.
		/// </summary>
		/// <remarks>
		/// This serves as virtual so that derived controllers may override it and perform additional
		/// injection behaviors or instantiate a custom controller.
		/// </remarks>
		protected virtual void InjectDependencies()
		{
			Controller = PresentationServiceLocator.Current.GetImplementation<T>();
		}

		#endregion
	}
}
