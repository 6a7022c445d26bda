/*
 * Defines the WCF operations an agent calls on the policy server: register agent info, fetch
 * policy, check file updates, upload scan reports and exchange authentication data. RequestAuth
 * takes and returns raw bytes, so its payload format is set by the callers, not this contract.
 */
using EVTEZO.Client.Common.Interface.DataContracts;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace EVTEZO.Client.Common.Interface
{
    [ServiceContract]
    internal interface IPolicyUpdateServer
    {
        [OperationContract]
        Task<string> SetAgentInfoAsync(AgentInfo agentInfo);

        [OperationContract]
        Task<PolicyInfo> UpdatePolicyAsync(string agentId);

        [OperationContract]
        Task<UpdateFileInfo> CheckUpdateAsync(string agentId, List<LocalFileInfo> files);

        [OperationContract]
        Task UploadReport(string agentId, ScanResult report);

        [OperationContract]
        Task<byte[]> RequestAuth(byte[] data);
    }
}
