// Stand-in for Commerce Server Foundation's asynchronous operation service agent: an agent for one named
// service, whose requests OperationService (the in-memory operation service) answers.
namespace CommerceServer.Foundation
{
    public class OperationServiceAgent : IAsyncOperationServiceAgent
    {
        public string ServiceName { get; private set; }

        public void Initialize(string serviceName)
        {
            ServiceName = serviceName;
        }
    }
}
