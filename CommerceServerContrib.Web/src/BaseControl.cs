using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using CommerceServer.Foundation;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Base class for all PresentationControls. Handles the basic mechanics of processing a service adapter response.
    /// </summary>
    public class BaseControl : UserControl, IBaseControl
    {
        /// <summary>
        /// The responses.
        /// </summary>
        private List<ServiceAdapterResponse<object>> _responses;

        /// <summary>
        /// Gets or sets the response data.
        /// </summary>
        public List<object> ResponseData { get; set; }

        /// <summary>
        /// Gets the transformed responses.
        /// </summary>
        /// <value>
        /// Returns a list of objects. The list will contain either the same number of objects in the incoming request template, or it will have one item.
        /// </value>
        protected List<ServiceAdapterResponse<object>> Responses
        {
            get
            {
                if (this._responses == null)
                {
                    this._responses = new List<ServiceAdapterResponse<object>>();
                    foreach (ServiceAdapterResponse<object> item in this.ResponseData)
                    {
                        this._responses.Add(item);
                    }
                }

                return this._responses;
            }
        }

        #region IPresentationControl Members

        /// <summary>
        /// This method extracts the first CommerceEntity object. It does this by getting the
        /// CommerceEntity from the first item of the response list.
        /// </summary>
        /// <typeparam name="T">
        /// The type of object to retrieve
        /// </typeparam>
        /// <returns>
        /// Returns a specific CommerceEntity instance or null.
        /// </returns>
        public virtual T Model<T>()
        {
            return this.GetModel<T>(0);
        }

        /// <summary>
        /// This method extracts the CommerceEntity object at the given position of the response list.
        /// </summary>
        /// <param name="index">A number indicating the position of the object to return.</param>
        /// <typeparam name="T">
        /// The type of object to retrieve
        /// </typeparam>
        /// <returns>
        /// Returns a specific CommerceEntity instance or null.
        /// </returns>
        public virtual T Model<T>(int index)
        {
            return this.GetModel<T>(index);
        }

        /// <summary>
        /// This method returns a List of objects from the service adapter response object.
        /// </summary>
        /// <param name="modelName">Name of the model to return.</param>
        /// <returns>A list of CommerceEntity objects with the given model name.</returns>
        public virtual List<CommerceEntity> Model(string modelName)
        {
            return this.Model<CommerceEntity>(modelName, this.checkDataName);
        }

        /// <summary>
        /// This method returns a List of objects from the service adapter response object.
        /// </summary>
        /// <typeparam name="T">Type of object to return.</typeparam>
        /// <param name="modelName">Name of the model to return.</param>
        /// <param name="matches">Delegate to check if object matches type of model.</param>
        /// <returns>A list of objects of type named in the parameter.</returns>
        public virtual List<T> Model<T>(string modelName, Func<T, string, bool> matches)
        {
            ParameterChecker.CheckForNullOrEmpty(modelName, "modelName");
            ParameterChecker.CheckForNull(matches, "matches");

            if (this.Responses.Count > 0)
            {
                foreach (ServiceAdapterResponse<object> response in this.Responses)
                {
                    if (response != null && response.Value is List<T> && ((List<T>)response.Value).Count > 0)
                    {
                        var items = (List<T>)response.Value;
                        foreach (T item in items)
                        {
                            if (matches(item, modelName))
                            {
                                return (List<T>)response.Value;
                            }
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        private Dictionary<string, object> _viewBag = null;

        private Func<CommerceEntity, string, bool> checkDataName = (entity, modelName) =>
        {
            return entity.ModelName == modelName;
        };

        public void SetViewBag(Dictionary<string, object> viewBag)
        {
            this._viewBag = viewBag;
        }

        public object ViewBag(string key)
        {
            ParameterChecker.CheckForNullOrEmpty(key, "key");
            if (_viewBag != null && _viewBag.ContainsKey(key))
            {
                return this._viewBag[key];
            }

            return null;
        }

        public T ViewBag<T>(string key)
        {
            ParameterChecker.CheckForNullOrEmpty(key, "key");
            if (_viewBag != null && _viewBag.ContainsKey(key))
            {
                return (T)this._viewBag[key];
            }

            return default(T);
        }

        private T GetModel<T>(int index)
        {
            if (index < 0)
            {
                index = 0;
            }

            if (this.Responses.Count > index)
            {
                ServiceAdapterResponse<object> serviceAdapterResponse = this.Responses[index];
                if (serviceAdapterResponse != null && serviceAdapterResponse.Value != null)
                {
                    return (T)serviceAdapterResponse.Value;
                }
            }

            return default(T);
        }
    }
}
