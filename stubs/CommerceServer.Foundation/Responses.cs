// Stand-in for Commerce Server Foundation's response and fault types.
namespace CommerceServer.Foundation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class CommerceResponse
    {
        public CommerceResponse()
        {
            OperationResponses = new List<CommerceOperationResponse>();
        }

        public List<CommerceOperationResponse> OperationResponses { get; set; }
    }

    public class CommerceOperationResponse
    {
        public string OperationName { get; set; }

        public CommerceResponseStatus Status { get; set; }
    }

    public class CommerceQueryOperationResponse : CommerceOperationResponse
    {
        public List<CommerceEntity> CommerceEntities { get; set; }
    }

    public class CommerceResponseStatus
    {
        public bool Success { get; set; }

        public string FaultName { get; set; }

        public GeneralOperationFault FaultDetails { get; set; }
    }

    [DataContract(Namespace = "")]
    public class GeneralOperationFault
    {
        [DataMember]
        public int EventId { get; set; }

        [DataMember]
        public string ExceptionDetails { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    [DataContract(Namespace = "")]
    public class ItemDoesNotExistFault : GeneralOperationFault
    {
    }
}
