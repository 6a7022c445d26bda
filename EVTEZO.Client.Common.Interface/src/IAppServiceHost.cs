/*
 * Defines the WCF operations of the app service host: refresh policy, read scanner state, start or
 * stop a scan, and authenticate. The explicit Namespace must match on client and service.
 */
using EVTEZO.Client.Common.Interface.DataContracts;
using System.ServiceModel;
using System.Threading.Tasks;

namespace EVTEZO.Client.Common.Interface
{
    [ServiceContract(Namespace = "http://Landatix.ServiceModel.Communication.AppCommand")]
    internal interface IAppServiceHost
    {
        [OperationContract]
        Task<bool> UpdatePolicyAsync();

        [OperationContract]
        ScanStatus GetScannerState(bool pipeServerStarted = false);

        [OperationContract]
        Task<int> StartScanAsync(int type, string path = null);

        [OperationContract]
        Task<AuthResult> Authenticate();

        [OperationContract]
        Task<bool> StopScan();
    }
}
