// Stand-in for Commerce Server Foundation's service agent contract (the implementation runs on OperationService).
namespace CommerceServer.Foundation
{
    public interface IAsyncOperationServiceAgent
    {
        void Initialize(string serviceName);
    }
}
