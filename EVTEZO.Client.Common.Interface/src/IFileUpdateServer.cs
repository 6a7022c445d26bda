/*
 * Defines one WCF operation that returns a file's contents as a stream for a given LocalFileInfo.
 */
using EVTEZO.Client.Common.Interface.DataContracts;
using System.IO;
using System.ServiceModel;

namespace EVTEZO.Client.Common.Interface
{
    [ServiceContract]
    internal interface IFileUpdateServer
    {
        [OperationContract]
        Stream DownloadFile(LocalFileInfo file);
    }
}
