using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace EVTEZO.Client.Service.Lib.DRM
{
    /// <summary>
    /// User-info service on the protection server; answers the user's details as UserInfo JSON.
    /// </summary>
    [ServiceContract]
    internal interface IUserInfoServer
    {
        [OperationContract]
        Task<string> GetUserInfo(string agentId, string userSid);
    }

    [DataContract]
    internal class UserInfo
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserDeptCode { get; set; }

        [DataMember]
        public string UserDeptName { get; set; }
    }
}
