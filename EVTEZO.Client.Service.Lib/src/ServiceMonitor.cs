/*
 * Keeps a tray application running in the active user's session from a background thread. Each
 * pass of the loop re-reads two configuration values and finds the first active WTS session. If no
 * process named EVTEZO.Client.App.Tray runs in that session, the loop starts the launcher
 * executable as that user and passes it the tray path. The user token comes from that session's
 * explorer process, is swapped for its linked token when explorer is not elevated, and is
 * duplicated as a primary token for impersonation, the environment block and CreateProcessAsUser.
 * The loop reads _isRunning and _interval, which Start, Stop and SetInterval may write from other
 * threads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EVTEZO.Client.Common;
using EVTEZO.Client.Service.Lib.Win32;

namespace EVTEZO.Client.Service.Lib
{
    internal class ServiceMonitor : IDisposable
    {
        private readonly ILogger _logger;
        private readonly Thread _thread;
        private readonly Configuration _configuration;

        /// <summary>
        /// StartProcess accepts this error from the TokenLinkedToken query and falls back to the
        /// explorer token; any other error from that query throws.
        /// </summary>
        private const int ERROR_NO_SUCH_LOGON_SESSION = 1312;

        /// <summary>
        /// Sleep time in milliseconds between passes; volatile so a SetInterval call from another
        /// thread takes effect at the loop's next sleep.
        /// </summary>
        private volatile int _interval;
        /// <summary>
        /// Set by Start and cleared by Stop; the loop checks it only at the top of each pass, so
        /// clearing it does not cut short a running pass or its sleep.
        /// </summary>
        private volatile bool _isRunning;

        /// <summary>
        /// With withStart false the monitor is built without running, and the caller must call
        /// Start. The interval is taken from configuration before the thread is created.
        /// </summary>
        public ServiceMonitor(ILogger logger, Configuration configuration, bool withStart = true)
        {
            _logger = logger;
            _configuration = configuration;

            SetInterval(_configuration.ServiceMonitorInterval);

            // A background thread does not keep the process alive on exit. It is created once
            // here, and a Thread can be started only once, so one instance runs at most one loop.
            _thread = new Thread(ThreadProcess) { IsBackground = true };

            if (withStart)
            {
                Start();
            }
        }

        public void Dispose()
        {
        }

        public void Start()
        {
            _logger?.Trace();
            // The flag is set before the thread starts, so the loop's first check already sees
            // true.
            _isRunning = true;
            // The thread start is queued on the thread pool, so Start returns without waiting for
            // the loop to begin.
            Task.Run(() =>
            {
                _thread?.Start();
            });
        }

        public void Stop()
        {
            _logger?.Trace();
            _isRunning = false;
            // Join waits for the current pass and its sleep to finish. With a 5000 ms interval,
            // Stop can block about five seconds, and longer if a launch is waiting for the
            // launcher to exit.
            if (_thread?.IsAlive == true) _thread.Join();
        }

        public void SetInterval(int interval)
        {
            _interval = interval;
        }

        private void ThreadProcess()
        {
            while (_isRunning)
            {
                try
                {
                    // These configuration values are re-read at the start of every pass rather
                    // than once.
                    _configuration.RefreshCheckVal();
                    _configuration.RefreshLogLevel();

                    int sessionId = GetActiveUserSessionId();
                    // A result of -1 means no active session was found; session 0 is also
                    // excluded, so only a positive id leads to a tray check.
                    if (sessionId > 0)
                    {
                        bool hasTray = false;
                        var trays = Process.GetProcessesByName("EVTEZO.Client.App.Tray");
                        foreach (var process in trays)
                        {
                            // A tray running in some other session does not count; only one in the
                            // active session prevents a launch.
                            if (process.SessionId.Equals(sessionId))
                            {
                                hasTray = true;
                                break;
                            }
                        }
                        // Process objects hold OS handles, so every one returned is disposed,
                        // matched or not.
                        Array.ForEach(trays, p => p.Dispose());

                        if (!hasTray)
                        {
                            StartProcess(sessionId, "EVTEZO.Client.App.Tray");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This also catches errors that StartProcess has already logged and rethrown,
                    // so they appear twice in the log and the loop carries on.
                    _logger.Error(ex);
                }
                finally
                {
                    // Sleeping in finally means a failing pass still waits the full interval, so a
                    // lasting error does not make the loop spin.
                    Thread.Sleep(_interval);
                }
            }
        }

        /// <summary>
        /// Returns the id of the first enumerated session whose state is WTSActive, or -1 when none
        /// is active or the enumeration call fails.
        /// </summary>
        private int GetActiveUserSessionId()
        {
            int activeUserSessionId = -1;

            IntPtr sessionInfoPtr = IntPtr.Zero;
            int sessionCount = 0;

            // IntPtr.Zero selects the local server, and 0 and 1 are the reserved and version
            // arguments. On success the API allocates sessionCount structures at sessionInfoPtr.
            if (Win32Methods.WTSEnumerateSessions(IntPtr.Zero, 0, 1, ref sessionInfoPtr, ref sessionCount))
            {
                var dataSize = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                var addr = (Int64)sessionInfoPtr;

                // The array is walked by address: entry i is read at base plus i times the
                // structure size. For example, if the structure were 24 bytes, entry 2 would be at
                // base + 48.
                for (var i = 0; i < sessionCount; i++)
                {
                    var sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure((IntPtr)addr, typeof(WTS_SESSION_INFO));
                    addr += dataSize;

                    if (sessionInfo.State == WTS_CONNECTSTATE_CLASS.WTSActive)
                    {
                        activeUserSessionId = sessionInfo.SessionID;
                        break;
                    }
                }

                // The buffer from WTSEnumerateSessions is released only after the loop has
                // finished reading from it.
                Win32Methods.WTSFreeMemory(sessionInfoPtr);
            }

            return activeUserSessionId;
        }

        /// <summary>
        /// Starts the launcher in the given session as the user who owns that session's explorer
        /// process, then blocks until the launcher exits.
        /// </summary>
        private void StartProcess(int sessionId, string processName)
        {
            _logger.Trace();

            SafeTokenHandleEx hUserToken = null;

            try
            {
                // Explorer's token supplies the user identity; isElevated decides whether a linked
                // token is looked up.
                using (var hExplorerToken = DuplicateProcessToken(sessionId, "explorer", out var isElevated))
                {
                    _logger.Debug($"User process is elevated: {isElevated}");

                    if (hExplorerToken.IsInvalid) throw new Exception("Invalid token.");

                    SafeTokenHandleEx hLinkedToken = null;
                    var linkedTokenInfo = IntPtr.Zero;
                    try
                    {
                        // For an unelevated user the linked token is used, which gives the
                        // launched process the other half of the user's split token. A user
                        // without a split token has none, and the user's own token is used.
                        if (!isElevated)
                        {
                            // Space for one handle, because the TokenLinkedToken result holds a
                            // single token handle that is read below with ReadIntPtr.
                            linkedTokenInfo = Marshal.AllocHGlobal(IntPtr.Size);

                            if (!Win32Methods.GetTokenInformation(hExplorerToken, TOKEN_INFORMATION_CLASS.TokenLinkedToken, linkedTokenInfo, IntPtr.Size, out var requiredSize))
                            {
                                var lastError = Marshal.GetLastWin32Error();
                                if (lastError != ERROR_NO_SUCH_LOGON_SESSION) throw new Win32Exception(lastError);
                            }
                            else
                            {
                                // The raw handle is wrapped so that the finally block closes it
                                // once the duplicate has been made from it.
                                hLinkedToken = new SafeTokenHandleEx(Marshal.ReadIntPtr(linkedTokenInfo));
                            }
                        }

                        var sa = new SECURITY_ATTRIBUTES();
                        sa.nLength = (uint)Marshal.SizeOf(sa);

                        // CreateProcessAsUser needs a primary token, so the chosen token is
                        // duplicated as one with assign-primary, duplicate and query rights.
                        if (!Win32Methods.DuplicateTokenEx(hLinkedToken ?? hExplorerToken, (uint)(TOKEN_ACCESS.TOKEN_ASSIGN_PRIMARY | TOKEN_ACCESS.TOKEN_DUPLICATE | TOKEN_ACCESS.TOKEN_QUERY), ref sa, (int)SECURITY_IMPERSONATION_LEVEL.SecurityIdentification, (int)TOKEN_TYPE.TokenPrimary, out hUserToken))
                        {
                            var lastError = Marshal.GetLastWin32Error();
                            _logger.Error("Duplicate process token error.");
                            throw new Win32Exception(lastError);
                        }

                    }
                    finally
                    {
                        // The linked token and its buffer are released before impersonation
                        // begins, since only the duplicate hUserToken is used after this point.
                        hLinkedToken?.Dispose();
                        if (linkedTokenInfo != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(linkedTokenInfo);
                        }
                    }

                    // The user is impersonated for the rest of the launch, and disposing the
                    // context ends the impersonation.
                    using (var wi = new WindowsIdentity(hUserToken.DangerousGetHandle()))
                    {
                        using (var context = wi.Impersonate())
                        {
                            if (context == null) throw new Exception("Invalid impersonation context.");

                            // Inheritable attributes, passed for both the process and the thread
                            // handle of the new process.
                            var saAttr = new SECURITY_ATTRIBUTES { bInheritHandle = true };
                            saAttr.nLength = (uint)Marshal.SizeOf(saAttr);

                            var envBlock = IntPtr.Zero;

                            // Passing false leaves out the caller's environment, so the block
                            // holds only the user's variables.
                            if (!Win32Methods.CreateEnvironmentBlock(ref envBlock, hUserToken, false))
                            {
                                _logger.Error("Create environment block error.");
                                throw new Win32Exception(Marshal.GetLastWin32Error());
                            }

                            var si = new STARTUPINFO();
                            si.cb = (uint)Marshal.SizeOf(si);
                            // Names the interactive window station and default desktop, so the
                            // started process can show its UI on the user's desktop.
                            si.lpDesktop = @"WinSta0\Default";
                            si.dwFlags = STARTUP_FLAG.USE_SHOW_WINDOW | STARTUP_FLAG.USE_STD_HANDLES;
                            si.wShowWindow = (int)SHOW_WINDOW_CMD_ENUM.SW_HIDE;

                            var pi = new PROCESS_INFORMATION();

                            // With base directory B, the command line is
                            // EVTEZO.Client.App.Launcher.exe followed by
                            // "B\EVTEZO.Client.App.Tray.exe" in quotes: the launcher name first,
                            // then the quoted path of the program to run.
                            // CREATE_UNICODE_ENVIRONMENT matches the Unicode block that
                            // CreateEnvironmentBlock returns.
                            if (!Win32Methods.CreateProcessAsUser(hUserToken, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.App.Launcher.exe"), @"EVTEZO.Client.App.Launcher.exe """ + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{processName}.exe") + "\"", ref saAttr, ref saAttr, true, (uint)CREATE_PROCESS_FLAGS.CREATE_UNICODE_ENVIRONMENT, envBlock, null, ref si, ref pi))
                            {
                                var lastError = Marshal.GetLastWin32Error();
                                _logger.Error("Create process as user error.");
                                Win32Methods.DestroyEnvironmentBlock(envBlock);
                                throw new Win32Exception(lastError);
                            }

                            var exitCode = 1u;

                            // Wait for process to exit and get its exit code
                            if (pi.hProcess != IntPtr.Zero)
                            {
                                // uint.MaxValue means wait without a timeout, so the monitor
                                // thread stays here until the launcher exits.
                                Win32Methods.WaitForSingleObject(pi.hProcess, uint.MaxValue);
                                Win32Methods.GetExitCodeProcess(pi.hProcess, ref exitCode);
                            }

                            // Close process and thread handle
                            NativeMethods.CloseHandle(pi.hProcess);
                            NativeMethods.CloseHandle(pi.hThread);

                            // A failed process creation frees the block before it throws.
                            if (envBlock != IntPtr.Zero)
                            {
                                Win32Methods.DestroyEnvironmentBlock(envBlock);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw;
            }
            finally
            {
                hUserToken?.Dispose();
            }
        }

        /// <summary>
        /// Duplicates, as a primary token, the token of the first process with the given name in
        /// the given session, and reports whether that process is elevated. Returns null with
        /// isElevated false when no such process exists.
        /// </summary>
        private SafeTokenHandleEx DuplicateProcessToken(int sessionId, string processName, out bool isElevated)
        {
            SafeTokenHandleEx sourceToken = null;
            SafeTokenHandleEx retVal = null;
            isElevated = false;

            var processes = Process.GetProcessesByName(processName);
            foreach (Process process in processes)
            {
                if (process.SessionId == sessionId)
                {
                    try
                    {
                        // The source token is opened with TOKEN_DUPLICATE only, which is enough to
                        // copy it; the copy is given the wider rights.
                        if (!Win32Methods.OpenProcessToken(process.Handle, (int)TOKEN_ACCESS.TOKEN_DUPLICATE, out sourceToken))
                        {
                            _logger.Error("Open process token error.");
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }

                        var sa = new SECURITY_ATTRIBUTES();
                        sa.nLength = (uint)Marshal.SizeOf(sa);

                        if (!Win32Methods.DuplicateTokenEx(sourceToken, (uint)(TOKEN_ACCESS.TOKEN_ASSIGN_PRIMARY | TOKEN_ACCESS.TOKEN_DUPLICATE | TOKEN_ACCESS.TOKEN_QUERY), ref sa, (int)SECURITY_IMPERSONATION_LEVEL.SecurityIdentification, (int)TOKEN_TYPE.TokenPrimary, out retVal))
                        {
                            _logger.Error("Duplicate process token error.");
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }
                    finally
                    {
                        // The source token is closed whether or not duplication succeeded; the
                        // caller owns only retVal.
                        sourceToken?.Dispose();
                    }

                    // Elevation is read through a separate token query on the same process handle.
                    isElevated = IsProcessElevated(process.Handle);
                    break;
                }
            }
            // Every process found is disposed, including those in other sessions.
            Array.ForEach(processes, p => p.Dispose());

            return retVal;
        }

        /// <summary>
        /// Opens the process token with query rights, reads TokenElevation into an unmanaged buffer
        /// and returns true when TokenIsElevated is nonzero. The token and the buffer are released
        /// in finally on every path.
        /// </summary>
        private static bool IsProcessElevated(IntPtr hProcess)
        {
            bool ret = false;
            SafeTokenHandleEx safeTokenHandle = null;
            var dwTiElevationResultSize = 0;
            var ptrTokenElevation = IntPtr.Zero;
            try
            {
                if (!Win32Methods.OpenProcessToken(hProcess, (int)TOKEN_ACCESS.TOKEN_QUERY, out safeTokenHandle))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                dwTiElevationResultSize = Marshal.SizeOf(typeof(TOKEN_ELEVATION));
                ptrTokenElevation = Marshal.AllocHGlobal(dwTiElevationResultSize);
                if (ptrTokenElevation == IntPtr.Zero)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                if (!Win32Methods.GetTokenInformation(safeTokenHandle, TOKEN_INFORMATION_CLASS.TokenElevation, ptrTokenElevation, dwTiElevationResultSize, out dwTiElevationResultSize))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                var tokenElevation =
                    (TOKEN_ELEVATION)Marshal.PtrToStructure(ptrTokenElevation, typeof(TOKEN_ELEVATION));
                ret = tokenElevation.TokenIsElevated != 0;
            }
            finally
            {
                if (safeTokenHandle != null)
                {
                    safeTokenHandle.Close();
                    safeTokenHandle = null;
                }

                if (ptrTokenElevation != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptrTokenElevation);
                    ptrTokenElevation = IntPtr.Zero;
                    dwTiElevationResultSize = 0;
                }
            }

            return ret;
        }

    }
}
