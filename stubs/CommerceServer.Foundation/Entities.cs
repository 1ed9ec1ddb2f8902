// Stand-in for Commerce Server Foundation's entity types: a Commerce entity is a model name with a
// bag of named properties; relationships point at target entities.
namespace CommerceServer.Foundation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
    [KnownType(typeof(CommerceRelationshipList))]
    [KnownType(typeof(CommerceRelationship))]
    public class CommerceEntity
    {
        public CommerceEntity()
        {
            Properties = new CommercePropertyCollection();
        }

        public CommerceEntity(string modelName)
            : this()
        {
            ModelName = modelName;
        }

        [DataMember]
        public string ModelName { get; set; }

        [DataMember]
        public CommercePropertyCollection Properties { get; set; }

        public string Id
        {
            get { return Properties["Id"] as string; }
            set { Properties["Id"] = value; }
        }
    }

    /// <summary>Named property values of an entity; a missing name reads as null.</summary>
    [CollectionDataContract(Namespace = "", ItemName = "Property", KeyName = "Name", ValueName = "Value")]
    public class CommercePropertyCollection : Dictionary<string, object>
    {
        public new object this[string name]
        {
            get
            {
                object value;
                return TryGetValue(name, out value) ? value : null;
            }

            set
            {
                base[name] = value;
            }
        }

        public new void Add(string name, object value)
        {
            base[name] = value;
        }
    }

    [DataContract(Namespace = "")]
    public class CommerceRelationship
    {
        public CommerceRelationship()
        {
        }

        public CommerceRelationship(CommerceEntity target)
        {
            Target = target;
        }

        [DataMember]
        public CommerceEntity Target { get; set; }
    }

    [CollectionDataContract(Namespace = "", ItemName = "Relationship")]
    public class CommerceRelationshipList : List<CommerceRelationship>
    {
    }

    /// <summary>
    /// In this stub the request context carries only a channel name, while the Commerce Foundation
    /// request context also carries the user, locale and other request data.
    /// </summary>
    public class CommerceRequestContext
    {
        public string Channel { get; set; }
    }
}
