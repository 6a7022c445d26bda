/*
 * Carries the decoded text of an ERROR-PROC pipe message to ProgressErrorOccurred handlers.
 */
using System;

namespace EVTEZO.Client.App.UI.UIControls
{
    class ProgressErrorEventArgs : EventArgs
    {
        public string Message { get; set; }

        public ProgressErrorEventArgs(string message)
        {
            Message = message;
        }
    }
}
