// Stand-in for Commerce Server Foundation's service adapter: runs request templates (RequestTemplateStore) as
// queries on the in-memory operation service (OperationService). A template's model is queried with the
// template's fixed parameter values and the request's parameters as property values to match; a parameter
// whose value is an enum (a sort order: ASC, DESC, BOTH) sorts the entities by that property instead.
// Queued requests are kept by the adapter (the web tier makes one per page request) and all run on the first
// retrieve.
// The value of a response is, by output type: "xml" the entity list as data contract XML, "json" as JSON,
// else the List<CommerceEntity>. An unknown template or a failing query gives a failed response.
namespace CommerceServer.Foundation.RequestTemplates
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Web.Script.Serialization;

    public class ServiceAdapter : IServiceAdapter
    {
        private readonly Dictionary<string, QueuedRequest> _queue = new Dictionary<string, QueuedRequest>();

        public string QueueRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType)
        {
            string queryId = Guid.NewGuid().ToString("N");
            _queue[queryId] = new QueuedRequest { TemplateId = templateId, Parameters = parameters, OutputType = outputType };
            return queryId;
        }

        public ServiceAdapterResponse<object> RetrieveResponse(string queryId)
        {
            foreach (QueuedRequest pending in _queue.Values.Where(r => r.Response == null))
            {
                pending.Response = ProcessRequest(pending.TemplateId, pending.Parameters, pending.OutputType);
            }

            QueuedRequest request;
            if (queryId == null || !_queue.TryGetValue(queryId, out request))
            {
                return Failed("NoSuchQuery", "No request is queued with the id " + queryId + ".");
            }

            _queue.Remove(queryId);
            return request.Response;
        }

        public ServiceAdapterResponse<object> ProcessRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType)
        {
            RequestTemplate template = RequestTemplateStore.Find(templateId);
            if (template == null)
            {
                return Failed("UnknownTemplate", "There is no request template " + templateId + ".");
            }

            try
            {
                var query = new CommerceQuery<CommerceEntity, CommerceModelSearch<CommerceEntity>>(template.ModelName);
                var sorts = new List<RequestTemplateParameter>();
                foreach (RequestTemplateParameter parameter in template.Parameters.Where(p => p.Value != null).Concat(parameters ?? new RequestTemplateParameterCollection()))
                {
                    if (parameter.Value is Enum)
                    {
                        sorts.Add(parameter);
                    }
                    else
                    {
                        query.SearchCriteria.Model.Properties[parameter.Key] = parameter.Value;
                    }
                }

                CommerceResponse response = OperationService.Current.ProcessRequest(new CommerceRequestContext(), query);
                IEnumerable<CommerceEntity> entities = ((CommerceQueryOperationResponse)response.OperationResponses[0]).CommerceEntities;
                foreach (RequestTemplateParameter sort in sorts)
                {
                    Func<CommerceEntity, object> key = e => e.Properties[sort.Key];
                    entities = sort.Value.ToString() == "DESC" ? entities.OrderByDescending(key, Comparer<object>.Default) : entities.OrderBy(key, Comparer<object>.Default);
                }

                return new ServiceAdapterResponse<object> { Succeeded = true, Value = Format(entities.ToList(), outputType) };
            }
            catch (Exception exception)
            {
                return Failed("QueryFailed", exception.Message);
            }
        }

        private static object Format(List<CommerceEntity> entities, string outputType)
        {
            switch (outputType)
            {
                case "xml":
                    var serializer = new DataContractSerializer(typeof(List<CommerceEntity>));
                    using (var writer = new StringWriter())
                    {
                        using (var xmlWriter = System.Xml.XmlWriter.Create(writer, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                        {
                            serializer.WriteObject(xmlWriter, entities);
                        }

                        return writer.ToString();
                    }

                case "json":
                    return new JavaScriptSerializer().Serialize(entities);
                default:
                    return entities;
            }
        }

        private static ServiceAdapterResponse<object> Failed(string errorCode, string message)
        {
            var response = new ServiceAdapterResponse<object>();
            response.Errors.Add(new ServiceAdapterErrorInfo { ErrorCode = errorCode, Message = message });
            return response;
        }

        private class QueuedRequest
        {
            public string TemplateId { get; set; }

            public RequestTemplateParameterCollection Parameters { get; set; }

            public string OutputType { get; set; }

            public ServiceAdapterResponse<object> Response { get; set; }
        }
    }
}
