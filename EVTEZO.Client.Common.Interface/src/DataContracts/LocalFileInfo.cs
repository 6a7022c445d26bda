/*
 * Describes one file by path, name, upload name, size and version; it is not a BaseDataContract,
 * so it travels only inside other contracts or as an operation argument.
 */
using System;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class LocalFileInfo
    {
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string UploadFileName { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
