// Stand-in for Commerce Server Foundation's metadata types: the definition of a model (its ModelName is
// the model it defines) with its property definitions and their constraints, all kept as relationships.
namespace CommerceServer.Foundation.Definitions
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "")]
    public class CommerceEntityDefinition : CommerceEntity
    {
    }

    [DataContract(Namespace = "")]
    public class PropertyDefinition : CommerceEntity
    {
    }

    [DataContract(Namespace = "")]
    public class ConstraintBase : CommerceEntity
    {
    }
}
