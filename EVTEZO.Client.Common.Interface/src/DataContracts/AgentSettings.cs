/*
 * Holds one key/value setting with its previous value, description, use state and registration and
 * modification dates, all as strings, so dates and states keep whatever text form the sender used.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class AgentSettings : BaseDataContract
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public string Old_Value { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string UseState { get; set; }

        [DataMember]
        public string RegDate { get; set; }

        [DataMember]
        public string ModDate { get; set; }
    }
}
