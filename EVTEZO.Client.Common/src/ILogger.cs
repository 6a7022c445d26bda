/*
 * Logging contract with one method per severity, an adjustable numeric level, and a switch to stop
 * console output.
 */
using System;

namespace EVTEZO.Client.Common
{
    interface ILogger : IDisposable
    {
        void DisableConsoleTarget();
        void Trace(string message = "");
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(Exception ex);
        void Error(string message);
        void Fatal(Exception ex);
        void Fatal(string message);
        int Level { get; set; }
    }
}
