using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.ServiceProcess;
using System.Threading;
using EVTEZO.Client.Common;
using EVTEZO.Client.Service.Lib;
using EVTEZO.Client.Service.Lib.Win32;
using Microsoft.Win32.SafeHandles;

namespace EVTEZO.Client.Service.Watchdog
{
    /// <summary>
    /// Polls on a background thread every _interval milliseconds. It checks processes of the target
    /// and keeps the target service set to automatic start and running.
    /// </summary>
    internal class Watchdog : IDisposable
    {
        private readonly ILogger _logger;
        private readonly Configuration _configuration;
        private readonly Thread _thread;
        private volatile bool _isRunning = false;
        private readonly int _interval = 1000;

        public Watchdog(ILogger logger, Configuration configuration)
        {
            _logger = logger;
            _configuration = configuration;

            // The configured interval replaces the 1000 ms default. It is read once, in the
            // constructor.
            _interval = _configuration.WatchdogInterval;
            // The thread is a background thread, so it never keeps the process alive on exit.
            _thread = new Thread(ThreadProcess) { IsBackground = true };
        }

        private void ThreadProcess()
        {
            // Each iteration catches and logs every exception, then always sleeps. One failure
            // never ends the loop.
            while (_isRunning)
            {
                try
                {
                    _configuration.RefreshCheckVal();
                    _configuration.RefreshLogLevel();

                    // 1. Process Name으로 체크
                    Process[] targetProcesses = Process.GetProcessesByName(_configuration.WatchdogTargetProcessName);
                    bool targetProcessFound = false;
                    foreach (Process proc in targetProcesses)
                    {
                        // A mutex named "<assembly guid>_<pid>" is expected to be held already by
                        // a verified copy of the target. If this call created it, nobody owns that
                        // name, and the process is treated as unverified.
                        using (Mutex procMutex = new Mutex(true, string.Format("{0}_{1}", Program.AssemblyGuid, proc.Id), out bool newCreated))
                        {
                            if (!newCreated)
                            {
                                // Releases our handle at once, so a later check of the same PID
                                // again finds only the target's own instance.
                                procMutex.SafeWaitHandle.Close();
                                targetProcessFound = true;
                                foreach (ProcessThread pt in proc.Threads)
                                {
                                    // Only threads that are waiting because they were suspended
                                    // are resumed.
                                    if (pt.ThreadState == System.Diagnostics.ThreadState.Wait && pt.WaitReason == ThreadWaitReason.Suspended)
                                    {
                                        _logger.Info($"Suspended Process: {_configuration.WatchdogTargetProcessName}, PID: {proc.Id}, TID: {pt.Id}");
                                        using (SafeThreadHandle threadHandle = NativeMethods.OpenThread(Win32Methods.SUSPEND_RESUME, false, (uint)pt.Id))
                                        {
                                            if (threadHandle.IsInvalid)
                                            {
                                                _logger.Info($"Suspended Process: {_configuration.WatchdogTargetProcessName}, PID: {proc.Id}, TID: {pt.Id}, Invalid handle.");
                                                // Skips this thread only. The other threads are
                                                // still checked.
                                                continue;
                                            }

                                            var result = 0;
                                            // ResumeThread returns the previous suspend count.
                                            // Repeating until it is 0 or less (-1 on failure)
                                            // clears nested suspends. For example, a count of 3
                                            // takes three calls.
                                            do
                                            {
                                                result = NativeMethods.ResumeThread(threadHandle);
                                            } while (result > 0);
                                            _logger.Info($"Suspended Process: {_configuration.WatchdogTargetProcessName}, PID: {proc.Id}, TID: {pt.Id}, Resumed.");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _logger.Info($"Kill Process: {_configuration.WatchdogTargetProcessName}, PID: {proc.Id}");
                                // Kills any process with the target name that does not hold the
                                // expected mutex.
                                proc.Kill();
                            }
                        }
                    }

                    // 2. Service Name으로 체크
                    if (!targetProcessFound)
                    {
                        if (ServiceController.GetServices().Where(s => s.ServiceName.Equals(_configuration.WatchdogTargetServiceName, StringComparison.InvariantCultureIgnoreCase)).Any())
                        {
                            _logger.Debug("Exists target service (" + _configuration.WatchdogTargetServiceName + ") : true");
                            using (IServiceManager serviceManager = ServiceManagerFactory.CreateInstance(_configuration.WatchdogTargetServiceName, _logger))
                            {
                                // Sets the start type to automatic before starting, so the target
                                // service also comes back after a reboot.
                                serviceManager.SetStartTypeToAutomatic();
                                serviceManager.StartService();
                            }
                        }
                        else
                        {
                            _logger.Debug("Exists target service (" + _configuration.WatchdogTargetServiceName + ") : false");
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }
                finally
                {
                    Thread.Sleep(_interval);
                }
            }
        }

        /// <summary>
        /// Suspends every thread of the process once each. Threads that cannot be opened are
        /// skipped.
        /// </summary>
        public void SuspendProcess(int processId)
        {
            var process = Process.GetProcessById(processId);
            // Returns quietly when the process has no name.
            if (string.IsNullOrEmpty(process.ProcessName))
            {
                return;
            }

            foreach (ProcessThread pt in process.Threads)
            {
                IntPtr pOpenThread = Win32Methods.OpenThread(Win32Methods.SUSPEND_RESUME, false, (uint)pt.Id);

                if (pOpenThread == IntPtr.Zero)
                {
                    continue;
                }

                Win32Methods.SuspendThread(pOpenThread);

                Win32Methods.CloseHandle(pOpenThread);
            }
        }

        public void ResumeProcess(int processId)
        {
            var process = Process.GetProcessById(processId);
            if (string.IsNullOrEmpty(process.ProcessName))
            {
                return;
            }

            foreach (ProcessThread pt in process.Threads)
            {
                IntPtr pOpenThread = Win32Methods.OpenThread(Win32Methods.SUSPEND_RESUME, false, (uint)pt.Id);

                if (pOpenThread == IntPtr.Zero)
                {
                    continue;
                }

                // Same loop as in the watchdog pass: it repeats until the suspend count reaches
                // zero.
                var result = 0;
                do
                {
                    result = Win32Methods.ResumeThread(pOpenThread);
                } while (result > 0);

                Win32Methods.CloseHandle(pOpenThread);
            }
        }
        public void Start()
        {
            _logger?.Trace("");

            _isRunning = true;
            // Start may be called only once, because a Thread cannot be restarted.
            _thread?.Start();
        }

        public void Stop()
        {
            _isRunning = false;
            // Blocks for up to one sleep interval plus the current pass.
            _thread.Join();
        }

        public void Dispose()
        {
        }
    }

    [SuppressUnmanagedCodeSecurity]
    class Win32Methods
    {
        public const int SUSPEND_RESUME = 0x0002;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Boolean CloseHandle(IntPtr handle);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int ResumeThread(IntPtr threadHandle);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern UInt32 SuspendThread(IntPtr threadHandle);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr OpenThread(int threadAccess, bool inheritHandle, uint threadID);
    }
}
