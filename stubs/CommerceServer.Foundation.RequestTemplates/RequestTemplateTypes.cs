// Stand-in for Commerce Server Foundation's request template types: templates, their parameters and
// the responses of a service adapter.
namespace CommerceServer.Foundation.RequestTemplates
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>Kind of a template parameter, read from the prefix of its key ("Search_Name"); no known prefix is Splat.</summary>
    public enum RequestTemplateParameterType
    {
        Splat,
        Option,
        PropertiesToSet,
        Search,
        Sort,
    }

    [Serializable]
    public class RequestTemplateParameter
    {
        public RequestTemplateParameter()
        {
        }

        public RequestTemplateParameter(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public object Value { get; set; }

        public RequestTemplateParameterType GetRequestTemplateParameterType(string key)
        {
            int separator = key.IndexOf('_');
            RequestTemplateParameterType type;
            if (separator > 0 && Enum.TryParse(key.Substring(0, separator), out type))
            {
                return type;
            }

            return RequestTemplateParameterType.Splat;
        }
    }

    [Serializable]
    public class RequestTemplateParameterCollection : IEnumerable<RequestTemplateParameter>
    {
        public RequestTemplateParameterCollection()
        {
            Items = new List<RequestTemplateParameter>();
        }

        public List<RequestTemplateParameter> Items { get; set; }

        public int Count
        {
            get { return Items.Count; }
        }

        public RequestTemplateParameter this[string key]
        {
            get { return Items.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)); }
        }

        public void Add(RequestTemplateParameter parameter)
        {
            Items.Add(parameter);
        }

        public bool Contains(string key)
        {
            return this[key] != null;
        }

        public IEnumerator<RequestTemplateParameter> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ClientRequestTemplate
    {
        public string Id { get; set; }

        public string Description { get; set; }
    }

    public class ClientRequestTemplateCollection : List<ClientRequestTemplate>
    {
    }

    public class RequestTemplate
    {
        public string Id { get; set; }

        public string GroupName { get; set; }

        public string Description { get; set; }

        public string ModelName { get; set; }

        public bool? ContainsSensitiveData { get; set; }

        public RequestTemplateParameterCollection Parameters { get; set; }
    }

    [DataContract(Namespace = "")]
    public class ServiceAdapterErrorInfo
    {
        [DataMember]
        public string ErrorCode { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    public class BaseServiceAdapterResponse
    {
        public BaseServiceAdapterResponse()
        {
            Errors = new List<ServiceAdapterErrorInfo>();
        }

        public bool Succeeded { get; set; }

        public List<ServiceAdapterErrorInfo> Errors { get; set; }
    }

    public class ServiceAdapterResponse<T> : BaseServiceAdapterResponse
    {
        public T Value { get; set; }
    }
}
