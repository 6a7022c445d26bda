/*
 * Defines one WCF operation that returns a policy endpoint string for a domain role, domain and
 * user name.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace EVTEZO.Client.Common.Interface
{
    [ServiceContract]
    internal interface IInitializeServer
    {
        [OperationContract]
        Task<string> GetPolicyEndpoint(int domainRole, string domain, string userName);
    }
}
