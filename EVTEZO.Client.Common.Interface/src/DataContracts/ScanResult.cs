/*
 * Models a scan report for UploadReport: ScanResult pairs one summary with a list of per-file
 * records. The summary and record classes set short JSON names through DataMember(Name), so
 * payload keys differ from the property names.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class ScanResult : BaseDataContract
    {
        [DataMember]
        public ScanResultInfo ScanInfo { get; set; }

        /// <summary>
        /// There is no initializer, so Records is null until assigned, and also after deserializing
        /// JSON without a records key.
        /// </summary>
        [DataMember]
        public List<ScanResultRecord> Records { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ScanResultInfo
    {
        /// <summary>
        /// Keys such as comNm are what appear in the JSON, so renaming the property leaves the
        /// payload alone but changing Name changes it.
        /// </summary>
        [DataMember(Name = "comNm")]
        public string MachineName { get; set; }

        [DataMember(Name = "upn")]
        public string UserPrincipalName { get; set; }

        [DataMember(Name = "date")]
        public DateTime ScanDate { get; set; }

        [DataMember(Name = "type")]
        public string ScanType {  get; set; }

        [DataMember(Name = "labelType")]
        public string DefaultLabelType { get; set; }

        [DataMember(Name = "labelName")]
        public string DefaultLabelName { get; set; }

        /// <summary>
        /// File counts and the four rstCnt result totals are set separately; nothing here checks
        /// that they add up.
        /// </summary>
        [DataMember(Name = "fileCnt")]
        public int FileCount { get; set; }

        [DataMember(Name = "fileCntDRM")]
        public int FileCountDRM { get; set; }

        [DataMember(Name = "rstCntDRM")]
        public int ResultCountDRM { get; set; }

        [DataMember(Name = "rstCntOK")]
        public int ResultCountSuccess { get; set; }

        [DataMember(Name = "rstCntSkip")]
        public int ResultCountSkip { get; set; }

        [DataMember(Name = "rstCntFail")]
        public int ResultCountFail { get; set; }
    }

    [Serializable]
    [DataContract]
    public class ScanResultRecord
    {
        [DataMember(Name = "name")]
        public string FileName { get; set; }

        [DataMember(Name = "size")]
        public long FileSize { get; set; }

        /// <summary>
        /// This text form is stored beside FileSize; nothing here keeps the two in step.
        /// </summary>
        [DataMember(Name = "size_s")]
        public string FileSizeString { get; set; }

        [DataMember(Name = "path")]
        public string FilePath { get; set; }

        [DataMember(Name = "drmb")]
        public bool DRMBefore { get; set; }

        [DataMember(Name = "drma")]
        public bool DRMAfter { get; set; }

        [DataMember(Name = "lblb")]
        public string LabelBefore { get; set; }

        [DataMember(Name = "lbla")]
        public string LabelAfter { get; set; }

        [DataMember(Name = "protb")]
        public bool ProtectBefore { get; set; }

        [DataMember(Name = "prota")]
        public bool ProtectAfter { get; set; }

        [DataMember(Name = "rst")]
        public int Result { get; set; }

        [DataMember(Name = "msg")]
        public string Message { get; set; }
    }
}
