/*
 * Keeps the executable files beside the service up to date, both on a timer thread and on manual
 * request. Each pass removes leftover *_OLD files, then reports the name, size and version of each
 * .EXE, .DLL and .SYS file in the base directory to the update server. When the server says an
 * update is required, the answer is encrypted into a temp file and the updater is launched
 * elevated with that file's path. The background loop and UpdateFileAsyncManual run the same
 * steps, one at a time through StartProcess/EndProcess and the _isProcessing flag. ChangeInterval
 * and Stop wake the loop through _threadReset, and _skipProcess makes the next pass only wait.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Win32;

namespace EVTEZO.Client.Service.Lib
{
    internal class FileUpdateManager : IDisposable
    {
        private readonly ILogger _logger;

        private readonly Thread _thread;
        private readonly ManualResetEvent _threadReset;
        private readonly Configuration _configuration;

        /// <summary>
        /// Upper-case extensions, compared with FileInfo.Extension upper-cased in the invariant
        /// culture, so a.dll and A.DLL both match.
        /// </summary>
        private readonly string[] _exts = new string[] { ".EXE", ".DLL", ".SYS" };
        /// <summary>
        /// Scratch folder for the encrypted update request. It is deleted and recreated before each
        /// handoff, so only the newest request file remains.
        /// </summary>
        private readonly string _tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_temp");

        private volatile int _interval;
        private volatile bool _isRunning;
        private ServiceEndpoint _serviceEndpoint;

        /// <summary>
        /// _isProcessing marks an update pass in progress. _skipProcess, set by ChangeInterval,
        /// makes the next loop pass skip the update and only wait.
        /// </summary>
        private volatile bool _isProcessing;
        private volatile bool _skipProcess;

        /// <summary>
        /// Set once RegAsm registration of the new SIOHandler succeeds, so later passes do not
        /// register it again. The flag belongs to this instance and starts false.
        /// </summary>
        private bool _iconOverlayRegistered;

        public FileUpdateManager(ILogger logger, Configuration configuration, bool withStart = true)
        {
            // This handler accepts a server certificate only when there are no SSL policy errors.
            // It is added to the process-wide ServicePointManager callback on every construction,
            // so it affects all HTTPS connections in the process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, errors) =>
            {
                return errors == System.Net.Security.SslPolicyErrors.None;
            };

            _logger = logger;
            _configuration = configuration;
            // This runs before _threadReset exists, so the Set is skipped but _skipProcess stays
            // true. The first loop pass therefore waits one interval before checking for updates.
            ChangeInterval(_configuration.FileUpdateInterval);
            SetServiceEndpoint(_configuration.ServerEndpoint);

            // A background thread does not keep the process alive. A Thread object can be started
            // only once, so Start can succeed only once per instance.
            _thread = new Thread(ThreadProcess) { IsBackground = true };
            _threadReset = new ManualResetEvent(false);

            if (withStart)
            {
                Start();
            }
        }

        public void Dispose()
        {
            Stop();
            _threadReset?.Dispose();
        }

        public void Start()
        {
            _logger?.Trace();
            _isRunning = true;
            // The thread is started from a pool task, so Start returns before the loop runs.
            // _isRunning is set first so that the loop sees true on entry.
            Task.Run(() =>
            {
                _thread?.Start();
            });
        }

        public void Stop()
        {
            _logger?.Trace();
            // Order matters: clearing _isRunning before Set lets the woken loop leave its while,
            // and Join then waits for any pass in progress to finish.
            _isRunning = false;
            _threadReset?.Set();
            if (_thread?.IsAlive == true) _thread.Join();
        }

        /// <summary>
        /// Builds an HTTPS, transport-secured endpoint for IPolicyUpdateServer without client
        /// credentials. CheckUpdate opens a new channel on it for each call, so a new address takes
        /// effect on the next check.
        /// </summary>
        public void SetServiceEndpoint(string serverEndpointAddress)
        {
            var endpoint = new EndpointAddress(serverEndpointAddress);
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            _serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(IPolicyUpdateServer)), binding, endpoint);
        }

        /// <summary>
        /// The interval is in milliseconds, as WaitOne takes it. Setting _skipProcess and then
        /// waking the loop restarts its wait with the new value without running an extra update.
        /// </summary>
        public void ChangeInterval(int interval)
        {
            _interval = interval;
            _skipProcess = true;
            _threadReset?.Set();
        }

        /// <summary>
        /// Runs the same steps as one loop pass on demand, and waits in StartProcess while a pass
        /// is already running. It returns true when no agent id is set, when AgentUpdateState is
        /// not 0 or when no update is needed; it returns false only when a step throws.
        /// </summary>
        public async Task<bool> UpdateFileAsyncManual()
        {
            _logger.Trace();
            return await Task.Run(() =>
            {
                bool result = false;
                StartProcess("UpdateFileAsyncManual");
                try
                {
                    // Updates are checked only after the agent has an id, as set by
                    // PolicyUpdateManager.SetAgentInfoAsync, and while AgentUpdateState is 0.
                    if (!string.IsNullOrWhiteSpace(_configuration.AgentId) && _configuration.AgentUpdateState == 0)
                    {
                        DeleteLocalOldFile();
                        var localFileInfos = GetLocalFileVersions().ToList();
                        var updateFileInfo = CheckUpdate(localFileInfos).GetAwaiter().GetResult();
                        if (updateFileInfo.UpdateRequired)
                        {
                            if (Directory.Exists(_tempPath)) Directory.Delete(_tempPath, true);
                            Directory.CreateDirectory(_tempPath);

                            // The "n" format gives 32 hex digits without dashes, so each request
                            // file gets a new name.
                            var filePath = Path.Combine(_tempPath, Guid.NewGuid().ToString("n"));
                            using (var encryptor = EncryptorFactory.CreateAes256(null, null))
                            {
                                // The server's answer is serialized, turned into bytes with
                                // Encoding.Default, encrypted and written. The updater receives
                                // only the quoted file path as its argument.
                                File.WriteAllBytes(filePath, encryptor.Encrypt(System.Text.Encoding.Default.GetBytes(updateFileInfo.Serialize())));

                                // The runas verb requests elevation and needs UseShellExecute set
                                // to true. The returned Process is disposed at once, so this
                                // method does not wait for the updater.
                                Process.Start(new ProcessStartInfo
                                {
                                    FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.App.Updater.exe"),
                                    WindowStyle = ProcessWindowStyle.Hidden,
                                    UseShellExecute = true,
                                    Verb = "runas",
                                    Arguments = "\"" + filePath + "\""
                                }).Dispose();
                            }

                        }
                    }
                    result = true;
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
                EndProcess("UpdateFileAsyncManual");
                return result;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Synchronized locks on this instance, so checking and setting _isProcessing happen
        /// together: one caller claims the flag while another polls it every second, and further
        /// callers queue on the lock. Every StartProcess must be followed by EndProcess, which both
        /// callers do after their try/catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void StartProcess(string caller)
        {
            while (_isProcessing)
            {
                _logger.Debug($"FileUpdateManager - Wait ({caller})");
                Thread.Sleep(1000);
            }

            _logger.Debug($"FileUpdateManager - Start ({caller})");
            _isProcessing = true;
        }

        private void EndProcess(string caller)
        {
            _logger.Debug($"FileUpdateManager - End ({caller})");
            _isProcessing = false;
        }

        /// <summary>
        /// Each loop step runs a pass unless _skipProcess is set, clears the flag, then sleeps up
        /// to _interval ms or until _threadReset is signaled. A signal from ChangeInterval comes
        /// with _skipProcess set again, so the following pass is skipped. A signal from Stop ends
        /// the loop because _isRunning is false.
        /// </summary>
        private void ThreadProcess()
        {
            while (_isRunning)
            {
                if (!_skipProcess)
                {
                    StartProcess("ThreadProcess");
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(_configuration.AgentId) && _configuration.AgentUpdateState == 0)
                        {
                            DeleteLocalOldFile();
                            var localFileInfos = GetLocalFileVersions().ToList();
                            var updateFileInfo = CheckUpdate(localFileInfos).GetAwaiter().GetResult();
                            if (updateFileInfo.UpdateRequired)
                            {
                                if (Directory.Exists(_tempPath)) Directory.Delete(_tempPath, true);
                                Directory.CreateDirectory(_tempPath);

                                var filePath = Path.Combine(_tempPath, Guid.NewGuid().ToString("n"));
                                using (var encryptor = EncryptorFactory.CreateAes256(null, null))
                                {
                                    File.WriteAllBytes(filePath, encryptor.Encrypt(System.Text.Encoding.Default.GetBytes(updateFileInfo.Serialize())));

                                    Process.Start(new ProcessStartInfo
                                    {
                                        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.App.Updater.exe"),
                                        WindowStyle = ProcessWindowStyle.Hidden,
                                        UseShellExecute = true,
                                        Verb = "runas",
                                        Arguments = "\"" + filePath + "\""
                                    }).Dispose();
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Error(e);
                    }
                    EndProcess("ThreadProcess");
                }
                _skipProcess = false;
                if (_threadReset.WaitOne(_interval))
                {
                    // A manual-reset event stays signaled, so it is reset here; otherwise every
                    // later WaitOne would return at once.
                    _threadReset.Reset();
                }
            }
        }

        /// <summary>
        /// Opens a channel for each call and sends the agent id with the local file list. Errors
        /// are logged and rethrown so the caller's pass fails, and a null reply becomes an empty
        /// UpdateFileInfo.
        /// </summary>
        private async Task<UpdateFileInfo> CheckUpdate(List<LocalFileInfo> files)
        {
            _logger.Trace();
            UpdateFileInfo result = null;
            try
            {
                using (var factory = new ChannelFactory<IPolicyUpdateServer>(_serviceEndpoint))
                {
                    var serviceProxy = factory.CreateChannel();
                    result = await serviceProxy.CheckUpdateAsync(_configuration.AgentId, files).ConfigureAwait(false);
                    ((ICommunicationObject)serviceProxy).Close();
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw;
            }

            return result ?? new UpdateFileInfo();
        }

        private IEnumerable<LocalFileInfo> GetLocalFileVersions()
        {
            var dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The trailing separator is trimmed so the Replace below strips the base directory.
            // Example: base C:\App\ gives C:\App, and for C:\App\x.dll the relative path is empty.
            // Only the top directory is searched, so in practice Path is empty for every file.
            var absolutePath = dirInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);

            var fileInfos = dirInfo.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly)
                .Where(fi => _exts.Contains(fi.Extension.ToUpper(CultureInfo.InvariantCulture)));
            foreach (var fi in fileInfos)
            {
                var path = fi.DirectoryName.Replace(absolutePath, string.Empty).TrimStart(Path.DirectorySeparatorChar);

                // FileVersion is null for a file without a version resource, so Version can be
                // null.
                yield return new LocalFileInfo
                {
                    Path = path,
                    FileName = fi.Name,
                    Size = fi.Length,
                    Version = FileVersionInfo.GetVersionInfo(fi.FullName).FileVersion
                };
            }
        }

        /// <summary>
        /// Deletes the files in the base directory whose names end in _OLD, each in its own try, so
        /// a failure on one file is logged and the rest still go. Before deleting an old SIOHandler
        /// copy, it registers the current EVTEZO.Client.SIOHandler.dll, with at most one successful
        /// registration per instance.
        /// </summary>
        public void DeleteLocalOldFile()
        {
            var dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var fileInfos = dirInfo.EnumerateFiles("*.*_OLD", SearchOption.TopDirectoryOnly);
            foreach (var fi in fileInfos)
            {
                try
                {
                    _logger.Debug("Delete Old File : " + fi.Name);
                    if (fi.Name.StartsWith("EVTEZO.Client.SIOHandler", StringComparison.OrdinalIgnoreCase) && _iconOverlayRegistered == false)
                    {
                        _logger.Debug("Register New SIOHandler : " + fi.Name);
                        var newFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.SIOHandler.dll");
                        if (File.Exists(newFile))
                        {
                            if (RegisterIconOverlay(newFile))
                            {
                                _iconOverlayRegistered = true;
                            }
                        }
                        else
                        {
                            _logger.Debug("File not exists : " + newFile);
                        }
                    }
                    // Clearing attributes such as read-only keeps Delete from being refused. The
                    // registration above still happens even if this delete then fails.
                    File.SetAttributes(fi.FullName, FileAttributes.Normal);
                    fi.Delete();
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
            }
        }

        /// <summary>
        /// Reads the .NET Framework 4 InstallPath from HKLM. It returns false with an empty path
        /// when the key is missing, has no subkeys or has no value.
        /// </summary>
        bool CheckNetFrameWorkVersion(out string netframeworkInstalledPath)
        {
            bool returnValue = false;
            netframeworkInstalledPath = "";
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full"))
            {
                if (ndpKey != null && (ndpKey.GetSubKeyNames()).Length > 0)
                {
                    netframeworkInstalledPath = ndpKey.GetValue("InstallPath") as string;
                    if (!string.IsNullOrEmpty(netframeworkInstalledPath)) returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Runs RegAsm /codebase on the given assembly from the framework install directory. It
        /// returns true only when RegAsm exits with code 0 within 60000 ms; after a timeout it
        /// returns false and leaves RegAsm running.
        /// </summary>
        bool RegisterIconOverlay(string sioextPath)
        {
            bool returnValue = false;
            string installPath;
            CheckNetFrameWorkVersion(out installPath);
            string inputArg = "\"" + sioextPath + "\"";
            string regasmFullPath = Path.Combine(installPath, "RegAsm.exe");
            if (File.Exists(regasmFullPath) && File.Exists(sioextPath))
            {
                var procInfo = new ProcessStartInfo { FileName = regasmFullPath, Arguments = inputArg + " /codebase", WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = false };
                using (Process p = Process.Start(procInfo))
                {
                    if (p != null && p.WaitForExit(60000) && p.ExitCode == 0)
                        returnValue = true;
                }
            }

            return returnValue;
        }
    }
}
