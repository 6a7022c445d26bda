/*
 * Carries an authentication request made of an agent id, a Sid and the request time;
 * DateTimeOffset keeps the sender's UTC offset.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class RequestAuth : BaseDataContract
    {
        [DataMember]
        public string AgentId { get; set; }

        [DataMember]
        public string Sid { get; set; }

        [DataMember]
        public DateTimeOffset RequestDate { get; set; }
    }
}
