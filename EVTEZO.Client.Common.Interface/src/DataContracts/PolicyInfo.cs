/*
 * Defines the policy an agent gets from UpdatePolicyAsync: server endpoints, update intervals,
 * sign-in identifiers, labeling and scan options, and a ScanSchedule. ScanSchedule compares by
 * value, so two schedules are equal exactly when all six of their fields match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EVTEZO.Client.Common.Interface.DataContracts
{
    [Serializable]
    [DataContract]
    internal class PolicyInfo : BaseDataContract
    {
        [DataMember]
        public string ServerEndpoint { get; set; }

        [DataMember]
        public int PolicyUpdateInterval { get; set; }

        [DataMember]
        public int FileUpdateInterval { get; set; }

        [DataMember]
        public string AadTenantId { get; set; }

        [DataMember]
        public string AadClientId { get; set; }

        [DataMember]
        public string AadRedirectUri { get; set; }

        [DataMember]
        public bool DecryptDRM { get; set; }

        [DataMember]
        public string ExportUrl { get; set; }

        [DataMember]
        public string DefaultLabelType { get; set; }

        [DataMember]
        public string DefaultLabelId { get; set; }

        [DataMember]
        public int ReportRetentionPeriod { get; set; }

        /// <summary>
        /// These initializers run only for objects built with new; DataContractJsonSerializer does
        /// not run constructors when deserializing, so a member missing from the JSON stays null or
        /// default instead of taking these values.
        /// </summary>
        [DataMember]
        public List<string> ExceptedPath { get; set; } = new List<string>();

        [DataMember]
        public List<string> ScanExts { get; set; } = new List<string>();

        [DataMember]
        public bool UseApproval { get; set; }

        [DataMember]
        public bool UseRightClickMenu { get; set; }

        [DataMember]
        public ScanSchedule Schedule { get; set; } = new ScanSchedule();

        [DataMember]
        public string ScanCondition { get; set; } = "protect";

        [DataMember]
        public bool UseState { get; set; } = true;
    }

    [Serializable]
    [DataContract]
    internal class ScanSchedule
    {
        [DataMember]
        public string Cycle { get; set; } = "one";

        /// <summary>
        /// DateTime.MaxValue is the start time until one is set.
        /// </summary>
        [DataMember]
        public DateTime StartDateTime { get; set; } = DateTime.MaxValue;

        [DataMember]
        public int RepeatDays { get; set; } = 1;

        [DataMember]
        public bool UseRepeatTimes { get; set; } = true;

        [DataMember]
        public int RepeatTimes { get; set; } = 30;

        [DataMember]
        public string RepeatTimesType { get; set; } = "minutes";

        public override bool Equals(object obj)
        {
            // A null or non-ScanSchedule argument fails the pattern match and yields false.
            if (!(obj is ScanSchedule s)) return false;

            return (Cycle == s.Cycle && StartDateTime == s.StartDateTime && RepeatDays == s.RepeatDays &&
                UseRepeatTimes == s.UseRepeatTimes && RepeatTimes == s.RepeatTimes && RepeatTimesType == s.RepeatTimesType);
        }

        public override int GetHashCode()
        {
            // Folds every field that Equals compares into one value by repeated multiply-and-add,
            // so equal schedules hash alike; overflow wraps in the default unchecked context
            // instead of throwing.
            int hashCode = 705135631;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Cycle);
            hashCode = hashCode * -1521134295 + StartDateTime.GetHashCode();
            hashCode = hashCode * -1521134295 + RepeatDays.GetHashCode();
            hashCode = hashCode * -1521134295 + UseRepeatTimes.GetHashCode();
            hashCode = hashCode * -1521134295 + RepeatTimes.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(RepeatTimesType);
            return hashCode;
        }

        /// <summary>
        /// Two nulls or one instance compare equal; a null left side against a non-null right is
        /// false, and a non-null left defers to Equals, which also returns false for a null right.
        /// </summary>
        public static bool operator ==(ScanSchedule a, ScanSchedule b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(ScanSchedule a, ScanSchedule b) => !(a == b);
    }
}
