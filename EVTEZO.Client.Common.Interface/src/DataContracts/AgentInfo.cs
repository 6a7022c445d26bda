/*
 * Describes one agent machine as a JSON-capable data contract sent by SetAgentInfoAsync; every
 * field is a plain string, so no format is enforced on any of them.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class AgentInfo : BaseDataContract
    {
        [DataMember]
        public string AgentId { get; set; }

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
