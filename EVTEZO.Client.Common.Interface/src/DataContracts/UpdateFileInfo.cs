/*
 * Answers CheckUpdateAsync with whether an update is needed, the endpoint to fetch from and the
 * files involved; both defaults hold only for objects built with new.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class UpdateFileInfo : BaseDataContract
    {
        [DataMember]
        public bool UpdateRequired { get; set; }

        [DataMember]
        public string UpdateServerEndpoint { get; set; } = string.Empty;

        [DataMember]
        public List<LocalFileInfo> Files { get; set; } = new List<LocalFileInfo>();
    }
}
