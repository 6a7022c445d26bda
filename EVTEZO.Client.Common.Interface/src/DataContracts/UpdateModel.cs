/*
 * Holds the same six agent fields as AgentInfo but does not derive from BaseDataContract, so it
 * has no Serialize or Deserialize helpers of its own.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class UpdateModel
    {
        [DataMember]
        public string UpdateId { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string BIOSSN { get; set; }

        [DataMember]
        public string UserId { get; set; }
    }
}
