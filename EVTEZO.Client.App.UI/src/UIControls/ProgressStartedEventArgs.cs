/*
 * Carries the scan type, start time and optional fourth field of a BEGIN-PROC pipe message to
 * ProgressStarted handlers.
 */
using EVTEZO.Client.Common.Interface.DataContracts;
using System;

namespace EVTEZO.Client.App.UI.UIControls
{
    class ProgressStartedEventArgs : EventArgs
    {
        public ScanType ScanType { get; set; }
        public DateTime ScanStartDate { get; set; }
        /// <summary>
        /// Null when the message had only three fields.
        /// </summary>
        public string CustomScanPath { get; set; }

        public ProgressStartedEventArgs(ScanType scanType, DateTime scanStartDate, string customScanPath)
        {
            ScanType = scanType;
            ScanStartDate = scanStartDate;
            CustomScanPath = customScanPath;
        }
    }
}
