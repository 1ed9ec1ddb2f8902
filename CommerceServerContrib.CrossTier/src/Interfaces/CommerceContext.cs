namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System;
    using System.Web;
    using CommerceServer.Foundation;
    using Entities;

    /// <summary> Encapsulates the data members associated with the current user user context.  </summary>
    /// <remarks> This interface extends <see cref="ISiteContext"/> to provide additional context members and helper methods. </remarks>
    public interface ICommerceContext : ISiteContext
    {
        /// <summary> Gets or sets the user account details associated with the current user context.  </summary>
        /// <value> The user account details associated with the current user context.</value>
        User User { get; set; }

        /// <summary> Gets a value indicating whether the user is authenticated. </summary>
        /// <value> A value indicating whether the the user is authenticated. </value>
        bool IsUserAuthenticated { get; }

        /// <summary> Gets a value indicating whether the user is anonymous. </summary>
        /// <value>A value indicating whether the user is is anonymous</value>
        bool IsAnonymous { get; }

        /// <summary> Gets the user preferred culture code specified in the user cookie. </summary>
        /// <value> The user preferred culture code specified in the user cookie. </value>
        string CultureCode { get; }

        /// <summary> Gets the user preferred UI culture code specified in the user cookie. </summary>
        /// <value> The user preferred UI culture code specified in the user cookie. </value>
        string CultureUICode { get; }

        /// <summary> Gets the name of the basket specified in the user cookie. </summary>
        /// <value> The  name of the basket specified in the user cookie.</value>
        string DefaultBasketName { get; }

        /// <summary> Gets the type of the basket specified in the user cookie. </summary>
        /// <value> The type of the basket specified in the user cookie.</value>
        int DefaultBasketType { get; }

        /// <summary> Gets the URL full location path. </summary>
        /// <value> The URL full location path. </value>
        string FullLocationPath { get; }

        /// <summary> Defines the Context property that manifests the HTTPContext container of the current request. </summary>
        HttpContext CurrentContext { get; }

        /// <summary> Gets the current date and time. </summary>
        DateTime CurrentDateTime { get; }

        /// <summary> Gets the browser of the current request. </summary>
        string Browser { get; }

        /// <summary> Gets the site id. </summary>
        string SiteId { get; }

        /// <summary> Gets a value indicating whether the current request is an ajax call. </summary>
        bool IsAjaxCall { get; }

        /// <summary> Gets a value indicating whether the current request uses a secure connection. </summary>
        bool IsSecureConnection { get; }

        /// <summary> Interface use for mapping a virtual URL/File to the cache. </summary>
        /// <param name="path"> a virtual URL or file path path to process. </param>
        /// <returns> Returns the physical path. </returns>
        string MapFilePath(string path);

        /// <summary> Gets the web part validation exception. </summary>
        /// <param name="message">Message in exception</param>
        /// <returns> Web part validation exception</returns>
        Exception GetWebPartPropertyValidationException(string message);

        /// <summary> Redirects the initiation of executation page from a web part. </summary>
        /// <param name="path"> Page to redirect to </param>
        /// <param name="endResponse"> Determines whether to end the response to current request. </param>
        void RedirectTo(string path, bool endResponse);

        /// <summary> Redirects a request to the 404 page. </summary>
        void RedirectTo404();
    }
}
