/*
 * Implements ILogger and IDisposable with methods that do nothing, so it can be assigned to
 * Logger.Instance wherever no log output is wanted. Level can be set and read but affects nothing.
 */
using System;

namespace EVTEZO.Client.Common
{
    internal class FakeLogger : ILogger, IDisposable
    {
        public int Level { get; set; }

        public void Debug(string message)
        {
        }

        public void DisableConsoleTarget()
        {
        }

        public void Dispose()
        {
        }

        public void Error(Exception ex)
        {
        }

        public void Error(string message)
        {
        }

        public void Fatal(Exception ex)
        {
        }

        public void Fatal(string message)
        {
        }

        public void Info(string message)
        {
        }

        public void Trace(string message = "")
        {
        }

        public void Warn(string message)
        {
        }
    }
}
