/*
 * Defines a contract for looking up request templates by group or identifier, with each template's
 * parameters and validation rules wrapped in service adapter responses.
 */
namespace CommerceServerContrib.CrossTier.Interfaces.Controllers
{
  using CommerceServer.Foundation.RequestTemplates;

  public interface IRequestTemplateController
  {
    ServiceAdapterResponse<ClientRequestTemplateCollection> GetAvailableTemplates(string groupId);

    ServiceAdapterResponse<RequestTemplateParameterCollection> GetTemplateArguments(string templateId);

    ServiceAdapterResponse<object> GetTemplateValidationRules(string templateId);

    RequestTemplate GetRequestTemplate(string templateId);
  }
}
