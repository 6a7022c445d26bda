/*
 * Carries a single user id as a JSON-capable data contract.
 */
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [DataContract]
    internal class CommandData : BaseDataContract
    {
        [DataMember]
        public string UserId { get; set; }
    }
}
