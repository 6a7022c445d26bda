/*
 * Hosts a net.tcp command endpoint on localhost through which callers on the same machine trigger
 * policy and file updates, start and stop scans, read scan state and authenticate the signed-in
 * user. The class registers itself as the only service instance, so every call reaches this object
 * and calls may overlap. Before the host opens, Start frees the configured port by killing
 * whatever process netstat reports on it, and that process's children. Scan state lives in the
 * static EVTEZOScheduler.ScanStatus, which the scan methods read and change directly. Update and
 * scan work goes to the injected managers and scheduler.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Lib.MSIP;

namespace EVTEZO.Client.Service.Lib
{
    /// <summary>
    /// Single instance with Multiple concurrency: one object serves all clients and WCF does not
    /// serialize calls, so these methods can run at the same time on different threads.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class AppServiceHost : IAppServiceHost, IDisposable
    {
        private readonly ILogger _logger;
        private readonly Configuration _configuration;

        private readonly ServiceHost _host;

        private readonly PolicyUpdateManager _policyUpdateManager;
        private readonly FileUpdateManager _fileUpdateManager;
        private readonly EVTEZOScheduler _evtezoScheduler;

        private readonly AuthDelegateImpl _authDelegate;

        public AppServiceHost(ILogger logger, Configuration configuration, PolicyUpdateManager policyUpdateManager, FileUpdateManager fileUpdateManager, EVTEZOScheduler evtezoScheduler, bool withStart = true)
        {
            _logger = logger;
            _configuration = configuration;
            if (!_configuration.UsePTA)
            {
                // Created only when UsePTA is false; Authenticate uses _authDelegate only in that
                // branch, so it stays null otherwise.
                _authDelegate = new AuthDelegateImpl(_configuration.AADClientId, _configuration.AADTenantId);
            }
            _policyUpdateManager = policyUpdateManager;
            _fileUpdateManager = fileUpdateManager;
            _evtezoScheduler = evtezoScheduler;

            // Passing this object makes WCF use it as the service instance, which requires the
            // InstanceContextMode.Single behavior on the class.
            _host = new ServiceHost(this);
            // The message and buffer limits are raised to int.MaxValue so large payloads are not
            // rejected. The address embeds the configured port, which Start frees before opening.
            _host.AddServiceEndpoint(typeof(IAppServiceHost), new NetTcpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferPoolSize = int.MaxValue }, $"net.tcp://localhost:{_configuration.AppCommandServiceHostPort}/AppCommand");

            // Callers passing withStart false must call Start themselves before the endpoint
            // accepts calls.
            if (withStart)
            {
                Start();
            }
        }

        public void Start()
        {
            _logger.Trace();
            // The port is freed before Open, because opening a listener on a port another process
            // still holds fails.
            CleanupPort(_configuration.AppCommandServiceHostPort);
            _host.Open();
        }

        public void Stop()
        {
            _logger.Trace();
            _host.Close();
        }

        public void Dispose()
        {
            if (_host != null)
            {
                // Only an opened host is closed gracefully; a host never started or already closed
                // goes straight to Dispose.
                if (_host.State == CommunicationState.Opened)
                {
                    _host.Close();
                }
                ((IDisposable)_host).Dispose();
            }
        }

        /// <summary>
        /// Parses netstat -ano output for sockets bound to the given port and kills the owning
        /// process and its child processes. Every parse or kill error is swallowed, so cleanup
        /// never stops Start. The default 50222 applies only when no port is passed.
        /// </summary>
        private void CleanupPort(int port = 50222)
        {
            using (var netcmd = new Process())
            {
                netcmd.StartInfo = new ProcessStartInfo
                {
                    FileName = "netstat.exe",
                    Arguments = "-ano",
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                netcmd.Start();

                var stdOut = netcmd.StandardOutput;
                var stdError = netcmd.StandardError;

                var output = stdOut.ReadToEnd() + stdError.ReadToEnd();
                netcmd.WaitForExit();
                var exitCode = netcmd.ExitCode;
                exitCode.ToString(CultureInfo.InvariantCulture);

                foreach (var line in Regex.Split(output, "\r\n"))
                {
                    var columns = Regex.Split(line, "\\s+");
                    if (columns.Length > 4)
                    {
                        if (columns[1].Equals("UDP") || columns[1].Equals("TCP"))
                        {
                            // IPv6 addresses such as [::]:50222 contain colons. Replacing the
                            // bracketed part with a dotted text leaves one colon, so Split(':')[1]
                            // gives the port, here 50222.
                            var localAddress = Regex.Replace(columns[2], @"\[(.*?)\]", "1.1.1.1");

                            var localPort = localAddress.Split(':')[1];
                            if (localPort.Equals(port.ToString(CultureInfo.InvariantCulture)))
                            {
                                try
                                {
                                    // Kills the process that owns the port. Errors such as a PID
                                    // that has already exited are ignored.
                                    using (var pr = Process.GetProcessById(int.Parse(columns[5], CultureInfo.InvariantCulture)))
                                    {
                                        var processName = pr.ProcessName;
                                        pr.Kill();
                                    }
                                }
                                catch (Exception)
                                {

                                }

                                try
                                {
                                    // Then kills each child of that PID found through WMI and logs
                                    // each one. This runs even if killing the parent failed.
                                    using (var searcher = new ManagementObjectSearcher("select Caption, ProcessId from Win32_Process where ParentProcessId = " + int.Parse(columns[5], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)))
                                    {
                                        foreach (var o in searcher.Get())
                                        {
                                            var mo = (ManagementObject)o;
                                            using (var pr = Process.GetProcessById(Convert.ToInt32(mo["ProcessId"], CultureInfo.InvariantCulture)))
                                            {
                                                pr.Kill();
                                            }
                                            _logger.Info($"Cleanup Port : PID({mo["ProcessId"]}), Name({mo["Caption"]})");
                                        }
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the manual policy update and then the manual file update on a pool thread. The file
        /// update runs even when the policy update returned false, and the result is true only if
        /// both succeeded.
        /// </summary>
        public Task<bool> UpdatePolicyAsync()
        {
            return Task.Run(() => 
                {
                    var policyUpdated = _policyUpdateManager.UpdatePolicyAsyncManual().GetAwaiter().GetResult();
                    var filesUpdated = _fileUpdateManager.UpdateFileAsyncManual().GetAwaiter().GetResult();
                    return policyUpdated && filesUpdated;
                }
            );
        }

        /// <summary>
        /// Stores the caller's pipe readiness on the shared status and returns that same object, so
        /// a call with the default false clears a flag set earlier.
        /// </summary>
        public ScanStatus GetScannerState(bool pipeServerStarted = false)
        {
            _logger.Debug($"Set IsPipeServerReady : {pipeServerStarted}");

            EVTEZOScheduler.ScanStatus.IsPipeServerReady = pipeServerStarted;
            return EVTEZOScheduler.ScanStatus;
        }

        /// <summary>
        /// Result codes: 0 when the scheduler started the scan, 1 when no scan was running but
        /// StartScan returned false, and 2 when a scan was already running. The type integer is
        /// cast straight to ScanType.
        /// </summary>
        public Task<int> StartScanAsync(int type, string path = null)
        {
            return Task.Run(() =>
                {
                    var result = 1;
                    if (EVTEZOScheduler.ScanStatus.RunningState == ScanRunningState.NotRunning)
                    {
                        if (_evtezoScheduler.StartScan((ScanType)type, path))
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        result = 2;
                    }
                    return result;
                }
            );
        }

        public Task<AuthResult> Authenticate()
        {
            return Task.Run(() =>
                {
                    // Starts as a failure with an empty message. Each branch below either fills in
                    // the user or sets Message.
                    var result = new AuthResult()
                    {
                        Result = false,
                        Message = ""
                    };
                    
                    if (_configuration.UsePTA)
                    {
                        // With UsePTA, the user comes from a deserialized client token, checked
                        // against the server with this agent's id. An empty UserPrincipalName
                        // afterwards counts as failure.
                        var authToken = ClientAuthToken.Deserialize();
                        authToken.CheckUser(_configuration.ServerEndpoint, _configuration.AgentId);
                        if (string.IsNullOrEmpty(authToken.UserPrincipalName))
                        {
                            result.Message = "Authentication failed.";
                        }
                        else
                        {
                            result.Result = true;
                            result.UserName = authToken.UserPrincipalName;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Otherwise a token is acquired through the delegate built in the
                            // constructor. Any exception becomes a failed result carrying its
                            // message instead of a faulted task.
                            string token = _authDelegate.AcquireToken("evtezo.loginuser", true);
                            result.Result = true;
                            result.UserName = _authDelegate.UserPrincipalName;
                            result.AccessToken = token;
                        }
                        catch (Exception e)
                        {
                            _logger.Error(e);
                            result.Message = e.Message;
                        }
                    }

                    return result;
                }
            );
        }

        public Task<bool> StopScan()
        {
            return Task.Run(
                () =>
                {
                    // Only a scan that is running or already stopping can be stopped. The state is
                    // set to Stopping and listeners are notified, and the result tells whether a
                    // stop was requested. The task does not wait for the scan to end.
                    var result = (EVTEZOScheduler.ScanStatus.RunningState != ScanRunningState.NotRunning);
                    if (result) EVTEZOScheduler.ScanStatus.RunningState = ScanRunningState.Stopping;
                    
                    if(result) EVTEZOScheduler.ScanStatus.NotifyStopping();

                    return result;
                });
        }
    }
}
