/*
 * Answers request-template questions from RequestTemplateStore: it lists a group's templates,
 * copies a template's parameters, and builds client validation rules for each parameter. The rules
 * path queries the template's model definition through OperationService. It asks for the property
 * definitions with their constraints nested under them, keeps the properties whose names are
 * template parameters, and maps three constraint models to JSON rule entries. Related turns a
 * relationship property into its target entities. Failed builds the error response that
 * GetTemplateArguments returns when the store has no such template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommerceServer.Foundation;
using CommerceServer.Foundation.Definitions;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;

namespace CommerceServerContrib.Web.Controllers
{
    /// <summary>
    /// Answers the questions about request templates that the controllers and editor parts ask,
    /// from the templates of the request template store.
    /// </summary>
    public class RequestTemplateController : IRequestTemplateController
    {
        /// <summary>
        /// Gets the templates of a group (ignoring case).
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>The group's templates.</returns>
        public ServiceAdapterResponse<ClientRequestTemplateCollection> GetAvailableTemplates(string groupId)
        {
            var templates = new ClientRequestTemplateCollection();
            // The group match ignores case, so "Sales" matches a template in group "sales". Only
            // Id and Description are copied into each client template.
            templates.AddRange(RequestTemplateStore.Templates
                .Where(t => string.Equals(t.GroupName, groupId, StringComparison.OrdinalIgnoreCase))
                .Select(t => new ClientRequestTemplate { Id = t.Id, Description = t.Description }));
            return new ServiceAdapterResponse<ClientRequestTemplateCollection> { Succeeded = true, Value = templates };
        }

        /// <summary>
        /// Gets the parameters a template takes.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <returns>The parameters; a failed response for an unknown template.</returns>
        public ServiceAdapterResponse<RequestTemplateParameterCollection> GetTemplateArguments(string templateId)
        {
            RequestTemplate template = RequestTemplateStore.Find(templateId);
            if (template == null)
            {
                // The response carries an error with code "404" and a message naming the requested
                // id.
                return Failed<RequestTemplateParameterCollection>(templateId);
            }

            var parameters = new RequestTemplateParameterCollection();
            foreach (RequestTemplateParameter parameter in template.Parameters)
            {
                // New parameter objects are built from each key and value, so the returned
                // collection holds no parameter instances of the stored template.
                parameters.Add(new RequestTemplateParameter(parameter.Key, parameter.Value));
            }

            return new ServiceAdapterResponse<RequestTemplateParameterCollection> { Succeeded = true, Value = parameters };
        }

        /// <summary>
        /// Gets the client validation rules of a template's parameters, by parameter key.
        /// </summary>
        /// <param name="templateId">The template id; none gives no rules.</param>
        /// <returns>The rules.</returns>
        public ServiceAdapterResponse<object> GetTemplateValidationRules(string templateId)
        {
            var rules = new Dictionary<string, Dictionary<string, object>>();
            // A null id is looked up as an empty string. An unknown template gives a successful
            // response with an empty rule set, unlike GetTemplateArguments, which fails.
            RequestTemplate template = RequestTemplateStore.Find(templateId ?? string.Empty);
            if (template == null)
            {
                return new ServiceAdapterResponse<object> { Succeeded = true, Value = rules };
            }

            // The query asks for the entity definition of the template's model, with its
            // PropertyDefinitions related and each property's Constraints nested one level below.
            var query = new CommerceQuery<CommerceEntityDefinition, CommerceModelSearch<CommerceEntity>>();
            query.SearchCriteria.Model.ModelName = template.ModelName;
            var propertyDefinitions = new CommerceQueryRelatedItem<PropertyDefinition>("PropertyDefinitions");
            propertyDefinitions.RelatedOperations.Add(new CommerceQueryRelatedItem<ConstraintBase>("Constraints"));
            query.RelatedOperations.Add(propertyDefinitions);
            // Only the first operation response is read, cast to a query response.
            var response = (CommerceQueryOperationResponse)OperationService.Current.ProcessRequest(null, query).OperationResponses[0];
            // SelectMany flattens the property definitions of every returned definition into one
            // sequence.
            foreach (CommerceEntity property in response.CommerceEntities.SelectMany(d => Related(d, "PropertyDefinitions")))
            {
                string name = property.Properties["Name"] as string;
                // A property whose Name is missing or not a string, or that is not one of the
                // template's parameters, gets no rules.
                if (name == null || !template.Parameters.Contains(name))
                {
                    continue;
                }

                var propertyRules = new Dictionary<string, object>();
                foreach (CommerceEntity constraint in Related(property, "Constraints"))
                {
                    switch (constraint.ModelName)
                    {
                        case Validators.RequiredValidator.ModelName:
                            propertyRules[Validators.RequiredValidator.ValidatorJsonName] = true;
                            break;
                        case Validators.RangeValidator.ModelName:
                            // A range rule is stored as a two-element array holding the min and
                            // max constraint values in that order.
                            propertyRules[Validators.RangeValidator.ValidatorJsonName.RangeValue] = new[] { constraint.Properties[Validators.RangeValidator.PropertyName.MinValue], constraint.Properties[Validators.RangeValidator.PropertyName.MaxValue] };
                            break;
                        case Validators.RegularExpression.ModelName:
                            propertyRules[Validators.RegularExpression.ValidatorJsonName] = constraint.Properties[Validators.RegularExpression.PropertyName.Pattern];
                            break;
                    }
                }

                // A matching parameter with no recognised constraints still gets an empty rule
                // dictionary. A later property with the same name replaces it.
                rules[name] = propertyRules;
            }

            return new ServiceAdapterResponse<object> { Succeeded = true, Value = rules };
        }

        /// <summary>
        /// Gets a template.
        /// </summary>
        /// <param name="templateId">The template id.</param>
        /// <returns>The template, or null when there is none with that id.</returns>
        public RequestTemplate GetRequestTemplate(string templateId)
        {
            return RequestTemplateStore.Find(templateId);
        }

        private static IEnumerable<CommerceEntity> Related(CommerceEntity entity, string relationshipName)
        {
            var relationships = entity.Properties[relationshipName] as CommerceRelationshipList;
            // A missing relationship, or one that is not a CommerceRelationshipList, yields an
            // empty sequence rather than null.
            return relationships == null ? Enumerable.Empty<CommerceEntity>() : relationships.Select(r => r.Target);
        }

        private static ServiceAdapterResponse<T> Failed<T>(string templateId)
        {
            var response = new ServiceAdapterResponse<T>();
            response.Errors.Add(new ServiceAdapterErrorInfo { ErrorCode = "404", Message = "Unknown request template: " + templateId });
            return response;
        }
    }
}
