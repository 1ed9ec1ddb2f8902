// Stand-in for Commerce Server Foundation's operation service: one in-memory store of entities kept per model
// name that answers query, create and update builders. It is seeded from Foundation.xml in the
// stand-in data folder (the environment variable COMMERCESERVER_DATA, else App_Data under the application's
// base directory); changes stay in memory. Format of Foundation.xml:
//   <Foundation>
//     <Entity model="Channel">                                  an entity of a model
//       <Property name="Id" value="DefaultChannel"/>            a string property
//       <Property name="EnablePasswordReset" value="true" type="System.Boolean"/>   typed (any type with a
//                                                               TypeConverter: Boolean, Int32, DateTime, Guid, ...)
//       <Relationship name="MembershipSettings">                a CommerceRelationshipList property whose
//         <Entity model="MembershipSettings">...</Entity>       targets are the nested entities
//       </Relationship>
//     </Entity>
//     <EntityDefinition model="UserProfile">                    the definition of a model (a CommerceEntityDefinition
//       <Relationship name="PropertyDefinitions">               whose ModelName is the model it defines); nested
//         <PropertyDefinition model="PropertyDefinition">       PropertyDefinition and Constraint elements give
//           <Relationship name="Constraints"><Constraint .../></Relationship>   those types
//   </Foundation>
// A search matches an entity of the builder's model when every non-null property value of the search model is
// equal (as invariant text, ignoring case) to the entity's; a definition query matches on the model name.
// Entities come back as copies holding only the relationships that the query's related items name.
namespace CommerceServer.Foundation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Xml.Linq;
    using CommerceServer.Foundation.Definitions;

    public class OperationService
    {
        private static readonly object SyncRoot = new object();
        private static OperationService _current;

        private readonly Dictionary<string, List<CommerceEntity>> _entities =
            new Dictionary<string, List<CommerceEntity>>(StringComparer.OrdinalIgnoreCase);

        private readonly List<CommerceEntityDefinition> _definitions = new List<CommerceEntityDefinition>();

        public OperationService(string foundationFile)
        {
            if (File.Exists(foundationFile))
            {
                foreach (XElement element in XDocument.Load(foundationFile).Root.Elements())
                {
                    CommerceEntity entity = ReadEntity(element);
                    if (entity is CommerceEntityDefinition)
                    {
                        _definitions.Add((CommerceEntityDefinition)entity);
                    }
                    else
                    {
                        GetModel(entity.ModelName).Add(entity);
                    }
                }
            }
        }

        /// <summary>The service over Foundation.xml of the data folder, made on first use.</summary>
        public static OperationService Current
        {
            get
            {
                lock (SyncRoot)
                {
                    if (_current == null)
                    {
                        _current = new OperationService(Path.Combine(StandInData.Folder, "Foundation.xml"));
                    }

                    return _current;
                }
            }
        }

        /// <summary>Runs one builder; an update that matches nothing raises FaultException&lt;ItemDoesNotExistFault&gt;.</summary>
        public CommerceResponse ProcessRequest(CommerceRequestContext requestContext, CommerceBaseBuilder builder)
        {
            ParameterChecker.CheckForNull(builder, "builder");
            var response = new CommerceResponse();
            lock (_entities)
            {
                var query = builder as CommerceQueryBase;
                if (query != null)
                {
                    response.OperationResponses.Add(new CommerceQueryOperationResponse
                    {
                        OperationName = "Query",
                        Status = new CommerceResponseStatus { Success = true },
                        CommerceEntities = Find(query).Select(e => Copy(e, query.RelatedOperations)).ToList(),
                    });
                    return response;
                }

                CommerceEntity model = builder.ModelEntity;
                CommerceEntity search = builder.Criteria == null ? null : builder.Criteria.SearchModel;
                string operation = search == null ? "Create" : "Update";
                if (search == null)
                {
                    CommerceEntity created = Copy(model, null);
                    if (created.Id == null)
                    {
                        created.Id = Guid.NewGuid().ToString("B");
                    }

                    GetModel(builder.ModelName).Add(created);
                }
                else
                {
                    List<CommerceEntity> matches = Find(builder.ModelName, search).ToList();
                    if (matches.Count == 0)
                    {
                        var fault = new ItemDoesNotExistFault { Message = "No " + builder.ModelName + " matches the search criteria." };
                        throw new FaultException<ItemDoesNotExistFault>(fault, fault.Message);
                    }

                    foreach (CommerceEntity match in matches)
                    {
                        foreach (KeyValuePair<string, object> property in model.Properties)
                        {
                            match.Properties[property.Key] = property.Value;
                        }
                    }
                }

                response.OperationResponses.Add(new CommerceOperationResponse
                {
                    OperationName = operation,
                    Status = new CommerceResponseStatus { Success = true },
                });
            }

            return response;
        }

        private IEnumerable<CommerceEntity> Find(CommerceQueryBase query)
        {
            CommerceEntity search = query.Criteria.SearchModel;
            if (typeof(CommerceEntityDefinition).IsAssignableFrom(query.EntityType))
            {
                return _definitions.Where(d => string.Equals(d.ModelName, search.ModelName, StringComparison.OrdinalIgnoreCase) && Matches(d, search));
            }

            return Find(query.ModelName ?? search.ModelName, search);
        }

        private IEnumerable<CommerceEntity> Find(string modelName, CommerceEntity search)
        {
            return GetModel(modelName).Where(e => Matches(e, search));
        }

        private static bool Matches(CommerceEntity entity, CommerceEntity search)
        {
            return search.Properties.Where(p => p.Value != null).All(p => string.Equals(
                Convert.ToString(entity.Properties[p.Key], CultureInfo.InvariantCulture),
                Convert.ToString(p.Value, CultureInfo.InvariantCulture),
                StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A copy with the plain properties and, of the relationships, only those named (all when null).</summary>
        private static CommerceEntity Copy(CommerceEntity entity, List<CommerceQueryRelatedItem> related)
        {
            var copy = (CommerceEntity)Activator.CreateInstance(entity.GetType());
            copy.ModelName = entity.ModelName;
            foreach (KeyValuePair<string, object> property in entity.Properties)
            {
                var relationships = property.Value as CommerceRelationshipList;
                if (relationships == null)
                {
                    copy.Properties[property.Key] = property.Value;
                    continue;
                }

                CommerceQueryRelatedItem item = related == null ? null : related.FirstOrDefault(r => string.Equals(r.RelationshipName, property.Key, StringComparison.OrdinalIgnoreCase));
                if (related == null || item != null)
                {
                    var list = new CommerceRelationshipList();
                    list.AddRange(relationships.Select(r => new CommerceRelationship(Copy(r.Target, item == null ? null : item.RelatedOperations))));
                    copy.Properties[property.Key] = list;
                }
            }

            return copy;
        }

        private static CommerceEntity ReadEntity(XElement element)
        {
            CommerceEntity entity;
            switch (element.Name.LocalName)
            {
                case "EntityDefinition":
                    entity = new CommerceEntityDefinition();
                    break;
                case "PropertyDefinition":
                    entity = new PropertyDefinition();
                    break;
                case "Constraint":
                    entity = new ConstraintBase();
                    break;
                default:
                    entity = new CommerceEntity();
                    break;
            }

            entity.ModelName = (string)element.Attribute("model");
            foreach (XElement property in element.Elements("Property"))
            {
                string type = (string)property.Attribute("type");
                string value = (string)property.Attribute("value");
                entity.Properties[(string)property.Attribute("name")] = type == null
                    ? value
                    : TypeDescriptor.GetConverter(Type.GetType(type, true)).ConvertFromInvariantString(value);
            }

            foreach (XElement relationship in element.Elements("Relationship"))
            {
                var list = new CommerceRelationshipList();
                list.AddRange(relationship.Elements().Select(e => new CommerceRelationship(ReadEntity(e))));
                entity.Properties[(string)relationship.Attribute("name")] = list;
            }

            return entity;
        }

        private List<CommerceEntity> GetModel(string modelName)
        {
            List<CommerceEntity> entities;
            if (!_entities.TryGetValue(modelName ?? string.Empty, out entities))
            {
                _entities[modelName ?? string.Empty] = entities = new List<CommerceEntity>();
            }

            return entities;
        }
    }
}
