/*
 * WCF service contract that asks a server, asynchronously, for a policy endpoint string for a
 * domain user.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace EVTEZO.Client.Common.Interface
{
    [ServiceContract]
    interface IInitializeServer
    {
        [OperationContract]
        Task<string> GetPolicyEndpoint(int domainRole, string domain, string userName);
    }
}
