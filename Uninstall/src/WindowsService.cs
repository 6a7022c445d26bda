using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace Uninstall
{
    /// <summary>
    /// The uninstaller run as a Windows service: on start it runs the silent uninstall (a service
    /// has no desktop, so Explorer is not restarted) and then stops.
    /// </summary>
    public class WindowsService : ServiceBase
    {
        public static WindowsService Instance { get; set; }

        static WindowsService()
        {
            Instance = new WindowsService();
        }

        private WindowsService()
        {
            ServiceName = "EVTEZO.Client.Uninstall";
        }

        protected override void OnStart(string[] args)
        {
            // OnStart must return promptly, so the uninstall runs on its own thread.
            new Thread(() =>
            {
                try
                {
                    new UninstallProcess(null, true).StartProcess();
                }
                catch (Exception exception)
                {
                    EventLog.WriteEntry(exception.Message, EventLogEntryType.Error);
                }
                Stop();
            }).Start();
        }
    }
}
