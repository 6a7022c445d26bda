/*
 * Carries the second field of a SCAN-PROC pipe message, kept as unparsed text.
 */
using System;

namespace EVTEZO.Client.App.UI.UIControls
{
    class ProgressScannedEventArgs : EventArgs
    {
        public string ScanCount { get; set; }

        public ProgressScannedEventArgs(string scanCount)
        {
            ScanCount = scanCount;
        }
    }
}
