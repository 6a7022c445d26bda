/*
 * Carries the total count, processed count and third field of a numeric progress message, as the
 * pipe server parsed them, to ProgressNotified handlers.
 */
using System;

namespace EVTEZO.Client.App.UI.UIControls
{
    class ProgressNotifiedEventArgs : EventArgs
    {
        public int TotalCount { get; set; }
        public int ProcessedCount { get; set; }
        public string Data { get; set; }

        public ProgressNotifiedEventArgs(int totalCount, int processedCount, string data)
        {
            TotalCount = totalCount;
            ProcessedCount = processedCount;
            Data = data;
        }
    }
}
