namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;

    /// <summary> Defines the interface for a control interacting with request for xslt. </summary>
    public interface IBaseControl
    {  
        /// <summary> Data returned by the response </summary>
        List<object> ResponseData { get; set; }

        /// <summary> Model of object(s) being transformed </summary>
        /// <typeparam name="T">Type to cast model as.</typeparam>
        /// <returns>Gets the data for the model passed in</returns>
        T Model<T>();

        /// <summary> Model of object(s) being transformed </summary>
        /// <typeparam name="T">Type to cast model as.</typeparam>
        /// <param name="index">Index of item in model.</param>
        /// <returns>Gets the data for the model passed in</returns>
        T Model<T>(int index);

        /// <summary> Sets the view bag for key/value pairs </summary>
        /// <param name="viewBag"> Object to get passed to the view bag </param>
        void SetViewBag(Dictionary<string, object> viewBag);

        /// <summary> Get the view bag for the passed in key. </summary>
        /// <param name="key">Key for violated view bag item.</param>
        /// <returns>Violated view bag type result</returns>
        object ViewBag(string key);

        /// <summary> Get the view bag for the passed in key. </summary>
        /// <typeparam name="T">Type to cast viewbag item as.</typeparam>
        /// <param name="key">Key for violated view bag item.</param>
        /// <returns>Violated view bag type result</returns>
        T ViewBag<T>(string key);
    }
}
