/*
 * Defines a controller contract that exposes a template controller and names, queues template
 * requests, and processes requests into untyped service adapter responses.
 */
namespace CommerceServerContrib.CrossTier.Interfaces.Controllers
{
    using CommerceServer.Foundation.RequestTemplates;

    public interface IBaseController
    {
        IRequestTemplateController TemplateController { get; }

        string GroupId { get; set; }

        string DisplayName { get; set; }

        void QueueRequest(string templateId, RequestTemplateParameterCollection parameters);

        void QueueRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType);

        ServiceAdapterResponse<object> ProcessRequest(string templateId, RequestTemplateParameterCollection parameters, string outputType);

        /// <summary>
        /// Takes no template or parameters, so its input can only come from state the
        /// implementation keeps.
        /// </summary>
        ServiceAdapterResponse<object> ProcessRequest();
    }
}
