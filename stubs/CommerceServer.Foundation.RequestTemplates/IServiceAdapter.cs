// Stand-in for Commerce Server Foundation's service adapter contract: runs request templates.
namespace CommerceServer.Foundation.RequestTemplates
{
    public interface IServiceAdapter
    {
        string QueueRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType);

        ServiceAdapterResponse<object> RetrieveResponse(string queryId);

        ServiceAdapterResponse<object> ProcessRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType);
    }
}
