/*
 * Runs one update of the client. It decides which files to install, backs up the program folder,
 * downloads the new files over HTTPS and swaps them into place, restoring from the backup if the
 * swap fails. A named mutex stops a second copy from running. Configuration.AgentUpdateState is
 * Progress during the run and goes back to Idle afterwards, whatever the outcome. Replacing files
 * means stopping the watchdog and agent services, killing the tray and UI, renaming in-use files
 * aside, then restarting the services and relaunching the tray in the logged-on user's session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using EVTEZO.Client.App.Updater.Lib;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Win32;
using UpdateInterface = EVTEZO.Client.Common.Interface;

namespace EVTEZO.Client.App.Updater
{
    internal class Program
    {
        #region Fields


        private static readonly ILogger _logger = Logger.Instance;
        /// <summary>
        /// Settings opened under the agent service's name; AgentId and ServerEndpoint are read from
        /// them, and AgentUpdateState is written.
        /// </summary>
        private static readonly Configuration _configuration = Configuration.GetInstance("EVTEZO.Client.Service");
        /// <summary>
        /// Folder of the updater executable. Service executables are found here when a service has
        /// to be force-stopped, and the tray is launched from here.
        /// </summary>
        private static readonly string _basePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Parent of the dated backup folder; DirectoryCopy skips this folder so the backup is not
        /// copied into itself.
        /// </summary>
        private static readonly string _tempPath = Path.Combine(_basePath, "_temp");
        /// <summary>
        /// Parent of the dated download folder, which ApplyUpdates copies from.
        /// </summary>
        private static readonly string _downloadPath = Path.Combine(_basePath, "_download");
        //日付が変わってもバックアップとダウンロードのフォルダを見失わないよう、フォルダ名には起動時の日付を使う
        private static readonly DateTime _startTime = DateTime.Now;

        #endregion

        /// <summary>
        /// GUID attribute of the entry assembly, or an empty string when none is declared; it
        /// prefixes the mutex name.
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
                if (attributes.Length == 0)
                {
                    return string.Empty;
                }
                return ((System.Runtime.InteropServices.GuidAttribute)attributes[0]).Value;
            }
        }

        static void Main()
        {
            // Accepts a server certificate only when the platform reports no policy errors; the
            // handler applies to every HTTPS call in this process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;

            _logger.Info("Start Updater - " + string.Join(" ", Environment.GetCommandLineArgs()));

            var assemblyGuid = AssemblyGuid;
            // Naming the mutex after the assembly GUID means every copy of this build contends for
            // the same mutex.
            var mutexName = $"{assemblyGuid}_Updater";
            bool wasCreated;

            // initiallyOwned is true, so the first process holds the mutex until the using block
            // ends; any later process sees wasCreated false and only logs.
            using (var mutex = new System.Threading.Mutex(true, mutexName, out wasCreated))
            {
                if (wasCreated)
                {
                    try
                    {
                        // Set before any other step. The finally below resets it to Idle on
                        // success, on "already installed" and on any exception.
                        _configuration.AgentUpdateState = (int) UpdateState.Progress;
                        var updateFileInfo = GetUpdateInfo();
                        // When no update is required, nothing is backed up, downloaded or touched.
                        if (updateFileInfo.UpdateRequired)
                        {
                            _logger.Info("BackupFiles Start.");
                            BackupFiles();
                            _logger.Info("BackupFiles End.");

                            _logger.Info("DownloadFiles Start.");
                            DownloadFiles(updateFileInfo);
                            _logger.Info("DownloadFiles End.");

                            // Only a failure while swapping files triggers rollback. Failures in
                            // backup or download leave the installed files as they were and fall
                            // through to the outer catch.
                            try
                            {
                                _logger.Info("ApplyUpdates Start.");
                                ApplyUpdates();
                                _logger.Info("ApplyUpdates End.");
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);

                                _logger.Info("RollBackUpdates Start.");
                                RollBackUpdates();
                                _logger.Info("RollBackUpdates End.");
                                // Rethrown after the rollback, so the outer catch logs it again,
                                // resets the state and lets the exception end the process.
                                throw;
                            }
                        }
                        else
                        {
                            _logger.Info("Update is already installed.");
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                        throw;
                    }
                    finally
                    {
                        _configuration.AgentUpdateState = (int) UpdateState.Idle;
                    }
                }
                else
                {
                    _logger.Error("Process is already running.");
                }
            }
        }

        /// <summary>
        /// Returns the files to install. With an argument, args[1] is the path of an AES-256
        /// encrypted file that holds a serialized UpdateFileInfo. Without one, AgentId must be set,
        /// and the list comes from CheckUpdate given the local file versions. With no argument and
        /// a blank AgentId, it throws ArgumentException before any network call.
        /// </summary>
        private static UpdateFileInfo GetUpdateInfo()
        {
            string[] args = Environment.GetCommandLineArgs();
            UpdateFileInfo updateFileInfo;

            if (args.Length > 1)
            {
                // The decryptor is disposed as soon as the file's bytes are turned back into an
                // UpdateFileInfo.
                using (var aes256 = EncryptorFactory.CreateAes256(null, null))
                {
                    var bytes = File.ReadAllBytes(args[1]);
                    updateFileInfo = UpdateInterface.DataContracts.BaseDataContract.Deserialize<UpdateFileInfo>(aes256.Decrypt(bytes));
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(_configuration.AgentId))
                {
                    throw new ArgumentException("invalid arguments.");
                }
                // Blocks on the async check because Main is synchronous; ToList runs the lazy file
                // enumeration to completion first.
                updateFileInfo = CheckUpdate(GetLocalFileVersions().ToList()).GetAwaiter().GetResult();
            }

            return updateFileInfo;
        }

        /// <summary>
        /// Removes leftovers from any earlier run, then copies the whole program folder into a
        /// backup folder under _temp and creates the download folder under _download. Both folder
        /// names are "backup_" or "download_" plus the start date as yyyy-MM-dd. Because the date
        /// comes from _startTime, DownloadFiles, ApplyUpdates and RollBackUpdates rebuild the same
        /// paths even if the clock passes midnight.
        /// </summary>
        private static void BackupFiles()
        {
            // Clearing _download as well means only files downloaded in this run can be applied.
            if (Directory.Exists(_tempPath))
            {
                Directory.Delete(_tempPath, true);
            }
            if (Directory.Exists(_downloadPath))
            {
                Directory.Delete(_downloadPath, true);
            }

            var backupPath = Path.Combine(_tempPath, $"backup_{_startTime:yyyy-MM-dd}");
            var downloadPath = Path.Combine(_downloadPath, $"download_{_startTime:yyyy-MM-dd}");
            //バックアップの作成
            DirectoryCopy(AppDomain.CurrentDomain.BaseDirectory, backupPath);

            Directory.CreateDirectory(backupPath);
            // The download folder must exist before DownloadFiles writes into it, because
            // File.Create does not create folders.
            Directory.CreateDirectory(downloadPath);
        }


        /// <summary>
        /// Fetches each listed file from the server named in updateFileInfo, with
        /// /FileUpdateServer.svc appended, and writes it into the dated download folder. Responses
        /// are streamed, and the size limit is raised to Int32.MaxValue so large binaries fit. Any
        /// failure is logged and rethrown, which leaves a partial download folder that the next
        /// BackupFiles call deletes.
        /// </summary>
        private static void DownloadFiles(UpdateFileInfo updateFileInfo)
        {
            var downloadPath = Path.Combine(_downloadPath, $"download_{_startTime:yyyy-MM-dd}");

            var endpointAddress = new EndpointAddress(updateFileInfo.UpdateServerEndpoint + "/FileUpdateServer.svc");
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.TransferMode = TransferMode.StreamedResponse;
            var endpoint = new ServiceEndpoint(
                ContractDescription.GetContract(typeof(UpdateInterface.IFileUpdateServer)),
                binding, endpointAddress);

            try
            {
                using (var channelFactory = new ChannelFactory<UpdateInterface.IFileUpdateServer>(endpoint))
                {
                    var serviceProxy = channelFactory.CreateChannel();

                    // Files are fetched one after another on a single channel; the first failure
                    // stops the loop at that file.
                    updateFileInfo.Files.ForEach(streamFileData =>
                    {
                        // GetDownloadFilePath rejects a name that would land outside the download
                        // folder before anything is written.
                        using (var stream = serviceProxy.DownloadFile(streamFileData))
                        using (var fileStream = File.Create(GetDownloadFilePath(downloadPath, streamFileData.FileName)))
                        {
                            stream.CopyTo(fileStream);
                        }
                    });
                   
                    ((ICommunicationObject)serviceProxy).Close();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves downloadPath plus fileName to a full path and throws unless the result lies
        /// inside downloadPath. The base gets a trailing separator, so a sibling folder such as
        /// download_x2 beside download_x fails the prefix test. For example, "sub\a.dll" is
        /// accepted, while "..\a.dll" resolves beside the folder and throws InvalidDataException.
        /// The comparison ignores case, as Windows paths do.
        /// </summary>
        private static string GetDownloadFilePath(string downloadPath, string fileName)
        {
            var baseFullPath = Path.GetFullPath(downloadPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var filePath = Path.GetFullPath(downloadPath + "\\" + fileName);
            if (!filePath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Invalid file name: " + fileName);
            }
            return filePath;
        }

        /// <summary>
        /// The order of steps matters: both services are stopped and the tray and UI are killed
        /// before FileMoveToCopy, so none of them is running from the files being replaced.
        /// Afterwards the agent starts before the watchdog, the tray is relaunched in the user's
        /// session, and DeleteOld schedules removal of the _OLD files left by the renames.
        /// </summary>
        private static void ApplyUpdates()
        {
            string watchDogService = "EVTEZO.Client.Service.Watchdog";
            string agentService = "EVTEZO.Client.Service";

            //Serviceを停止
            StopService(watchDogService);
            StopService(agentService);

            KillProcess("EVTEZO.Client.App.Tray");
            KillProcess("EVTEZO.Client.App.UI");

            //ダウンロードフォルダからアプリケーションフォルダ
            var downloadPath = Path.Combine(_downloadPath, $"download_{_startTime:yyyy-MM-dd}");
            // Files go from the dated download folder into the running program folder; each
            // existing target is renamed to _OLD rather than overwritten.
            FileMoveToCopy(downloadPath, AppDomain.CurrentDomain.BaseDirectory, true);

            //Serviceを起動
            StartService(agentService);
            StartService(watchDogService);

            // Only the tray is relaunched; the UI killed above is not restarted here.
            StartProcess("EVTEZO.Client.App.Tray");

            DeleteOld();
        }

        /// <summary>
        /// Same service stop and start order as ApplyUpdates, but it copies from the dated backup
        /// folder and does not kill or relaunch the tray and UI.
        /// </summary>
        private static void RollBackUpdates()
        {
            string watchDogService = "EVTEZO.Client.Service.Watchdog";
            string agentService = "EVTEZO.Client.Service";

            //Serviceを停止
            StopService(watchDogService);
            StopService(agentService);

            //バックアップフォルダからアプリケーションフォルダ
            var backupPath = Path.Combine(_tempPath, $"backup_{_startTime:yyyy-MM-dd}");
            FileMoveToCopy(backupPath, AppDomain.CurrentDomain.BaseDirectory, true);

            //Serviceを起動
            StartService(agentService);
            StartService(watchDogService);
        }

        /// <summary>
        /// Asks the policy server at Configuration.ServerEndpoint whether this agent needs an
        /// update, sending its ID and the local file list. A null reply becomes a new
        /// UpdateFileInfo, so Main always gets an object; errors are logged and rethrown.
        /// </summary>
        private static async System.Threading.Tasks.Task<UpdateFileInfo> CheckUpdate(List<LocalFileInfo> files)
        {
            _logger.Trace("");

            UpdateFileInfo info = null;

            var endpointAddress = new EndpointAddress(_configuration.ServerEndpoint);
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            var endpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof(UpdateInterface.IPolicyUpdateServer)), binding, endpointAddress);

            try
            {
                using (var channelFactory = new ChannelFactory<UpdateInterface.IPolicyUpdateServer>(endpoint))
                {
                    var serviceProxy = channelFactory.CreateChannel();
                    // ConfigureAwait(false) lets the continuation run on a pool thread instead of
                    // waiting for the thread blocked in GetResult.
                    info = await serviceProxy.CheckUpdateAsync(_configuration.AgentId, files).ConfigureAwait(false);
                    ((ICommunicationObject)serviceProxy).Close();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }

            return info ?? new UpdateFileInfo();
        }

        /// <summary>
        /// Lazily yields one entry for each .exe, .dll or .sys file directly in the program folder;
        /// subfolders are not scanned.
        /// </summary>
        private static IEnumerable<LocalFileInfo> GetLocalFileVersions()
        {
            DirectoryInfo di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var absolutePath = di.FullName.TrimEnd(Path.DirectorySeparatorChar);
            var exts = new[] { ".EXE", ".DLL", ".SYS" };

            // The extension is upper-cased with the invariant culture, so "a.Dll" and "A.DLL" both
            // match ".DLL".
            foreach (var fi in di.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly).Where(fi => exts.Contains(fi.Extension.ToUpper(System.Globalization.CultureInfo.InvariantCulture))))
            {
                // Folder relative to the program folder. With a top-level-only scan, DirectoryName
                // equals absolutePath, so this is always an empty string.
                var directory = fi.DirectoryName.Replace(absolutePath, string.Empty).TrimStart(Path.DirectorySeparatorChar);
                // Version is the file's FileVersion resource, which is null for a file without
                // version information.
                yield return new LocalFileInfo
                {
                    Path = directory,
                    FileName = fi.Name,
                    Size = fi.Length,
                    Version = FileVersionInfo.GetVersionInfo(fi.FullName).FileVersion
                };
            }
        }


        /// <summary>
        /// Copies sourcePath recursively into targetPath, skipping only the subfolder whose full
        /// path equals _tempPath. With isForce false, as BackupFiles calls it, an existing target
        /// file makes CopyTo throw.
        /// </summary>
        private static void DirectoryCopy(string sourcePath, string targetPath, bool isForce = false)
        {
            //作成先のディレクトリがなければ作成する
            Directory.CreateDirectory(targetPath);

            DirectoryInfo dir = new DirectoryInfo(sourcePath);

            //ファイルのコピー
            foreach (FileInfo fi in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(targetPath, fi.Name);
                fi.CopyTo(targetFilePath, isForce);
            }

            //ディレクトリのコピー（再帰を使用）
            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                //_tempフォルダは除外する
                if (di.FullName != _tempPath)
                {
                    string targetDirPath = Path.Combine(targetPath, di.Name);
                    DirectoryCopy(di.FullName, targetDirPath, isForce);
                }
            }
        }


        /// <summary>
        /// Copies each top-level file of sourceDirPath into targetDirPath; subfolders are not
        /// copied. An existing target is first renamed to its name plus _OLD. If a stale name_OLD
        /// cannot be deleted, the target is renamed to a new GUID plus _OLD instead, so the new
        /// file can take the original name. The icon overlay handler DLL is unregistered before its
        /// rename and registered again after the copy.
        /// </summary>
        private static void FileMoveToCopy(string sourceDirPath, string targetDirPath, bool isForce = false)
        {
            //作成先のディレクトリがなければ作成する
            Directory.CreateDirectory(targetDirPath);

            DirectoryInfo dir = new DirectoryInfo(sourceDirPath);
            _logger.Info("Source Dir: " + sourceDirPath);
            _logger.Info("Target Dir: " + targetDirPath);
            _logger.Info($"Source File Count: {dir.GetFiles().Length}");

            //ファイルのコピー
            foreach (FileInfo fi in dir.GetFiles())
            {
                string targetFilePath = Path.Combine(targetDirPath, fi.Name);
                // An ordinal, case-insensitive match on this one DLL name; it is the only file
                // given the unregister and register steps.
                bool isSIOHandler = fi.Name.Equals("EVTEZO.Client.SIOHandler.dll", StringComparison.OrdinalIgnoreCase);

                _logger.Info("Source File: " + fi.FullName);
                _logger.Info("Target File: " + targetFilePath);
                _logger.Info($"Exists Target: {File.Exists(targetFilePath)}");
                _logger.Info($"Is SIOHandler: {isSIOHandler}");

                if (File.Exists(targetFilePath))
                {
                    //移動先に同ファイル名が存在する場合は名前を変えて後で削除
                    FileInfo old = new FileInfo(targetFilePath);
                    if (isSIOHandler)
                    {
                        //アイコンオーバーレイハンドラの時はアイコンオーバーレイハンドラの登録を解除してDLLにアクセスできるようにする
                        UnregisterIconOverlay(old.FullName);
                        System.Threading.Thread.Sleep(3 * 1000);
                    }

                    bool isRandomCreate = false;
                    if (File.Exists(old.FullName + "_OLD"))
                    {

                        try
                        {
                            //移動先に同ファイル名のOLDファイルが存在している場合はごみファイルとして削除を試みる
                            File.Delete(old.FullName + "_OLD");
                        }
                        catch
                        {
                            isRandomCreate = true;
                        }
                    }

                    if (isRandomCreate)
                    {
                        // The GUID name keeps clear of the undeletable name_OLD, and it still ends
                        // in _OLD, so DeleteOld's pattern matches it.
                        old.MoveTo(Path.Combine(old.DirectoryName, Guid.NewGuid().ToString() + "_OLD"));
                    }
                    else
                    {
                        old.MoveTo(old.FullName + "_OLD");
                    }
                }

                fi.CopyTo(targetFilePath, isForce);

                if (isSIOHandler)
                {
                    // Registration runs only once the new DLL sits at its final path.
                    RegisterIconOverlay(targetFilePath);
                }
            }
        }

        /// <summary>
        /// Stops a service and waits up to 10 seconds for the Stopped state. If the service is not
        /// installed, not running, or not stopped in time, a fallback runs: the executable in
        /// _basePath is renamed with a leading underscore, every process of that name is killed,
        /// and after 3 seconds the file gets its name back.
        /// </summary>
        private static void StopService(string serviceName)
        {
            bool isStopByNormal = false;

            // Matches on the service name, ignoring case; display names are not compared.
            var service = ServiceController.GetServices().Where(s => s.ServiceName.Equals(serviceName, StringComparison.InvariantCultureIgnoreCase));
            if (service.Any())
            {
                using (var sc = service.First())
                {
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        sc.Stop();
                        //時間内に終了しない場合はexception発生しcatchする
                        try
                        {
                            sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                        }
                        catch (System.ServiceProcess.TimeoutException)
                        {
                        }

                        // Read after the wait; a timeout was swallowed above, so this status alone
                        // decides whether the fallback runs.
                        if (sc.Status == ServiceControllerStatus.Stopped)
                        {
                            isStopByNormal = true;
                        }
                    }
                }
            }

            //サービス停止できない場合
            if (!isStopByNormal)
            {
                var oriPath = Path.Combine(_basePath, serviceName + ".exe");
                var desPath = Path.Combine(_basePath, "_" + serviceName + ".exe");

                //ファイル名変更
                var fi = new FileInfo(oriPath);
                fi.MoveTo(desPath);

                //アップデート成功したら、起動するようにプロセスを強制終了
                Process.GetProcessesByName(serviceName).ToList().ForEach(x => { x.Kill(); });

                System.Threading.Thread.Sleep(3 * 1000);

                //ファイル名を戻す
                fi.MoveTo(oriPath);
            }
        }

        /// <summary>
        /// Reads the .NET Framework 4 install folder from HKLM. Returns true only when the key
        /// exists, has at least one subkey and holds a non-empty InstallPath. When it returns
        /// false, the out value may be empty or null.
        /// </summary>
        private static bool CheckNetFrameWorkVersion(out string netframeworkInstalledPath)
        {
            bool result = false;
            netframeworkInstalledPath = "";

            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                if (ndpKey != null && ndpKey.GetSubKeyNames().Length > 0)
                {
                    netframeworkInstalledPath = ndpKey.GetValue("InstallPath") as string;

                    if (!string.IsNullOrEmpty(netframeworkInstalledPath))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// アイコンオーバーレイハンドラの登録を解除する
        /// </summary>
        /// <param name="sioextPath">アイコンオーバーレイハンドラのフルパス</param>
        /// <returns>true:解除成功 false:解除失敗</returns>
        private static bool UnregisterIconOverlay(string sioextPath)
        {
            bool result = false;

            string netframeworkInstalledPath;
            if (CheckNetFrameWorkVersion(out netframeworkInstalledPath))
            {
                // RegAsm.exe from that folder runs with /u on the DLL path, which is quoted so
                // spaces in it survive.
                var regasmExePath = Path.Combine(netframeworkInstalledPath, "RegAsm.exe");
                if (File.Exists(regasmExePath) && File.Exists(sioextPath))
                {
                    var procInfo = new ProcessStartInfo()
                    {
                        FileName = regasmExePath,
                        Arguments = $"/u \"{sioextPath}\"",
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = false,
                    };

                    // Counts as success when RegAsm exits within 60 seconds; its exit code is not
                    // read.
                    if (Process.Start(procInfo).WaitForExit(60000))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// アイコンオーバーレイハンドラを登録する
        /// </summary>
        /// <param name="sioextPath">アイコンオーバーレイハンドラのフルパス</param>
        /// <returns>true:登録成功 false:登録失敗</returns>
        private static bool RegisterIconOverlay(string sioextPath)
        {
            bool result = false;

            string netframeworkInstalledPath;
            // Its return value is not used; File.Exists below decides whether RegAsm runs.
            CheckNetFrameWorkVersion(out netframeworkInstalledPath);
            var regasmExePath = Path.Combine(netframeworkInstalledPath, "RegAsm.exe");

            if (File.Exists(regasmExePath) && File.Exists(sioextPath))
            {
                var procInfo = new ProcessStartInfo()
                {
                    FileName = regasmExePath,
                    Arguments = $"/c \"{sioextPath}\"",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = false,
                };

                if (Process.Start(procInfo).WaitForExit(60000))
                {
                    result = true;
                }


                _logger.Info("SIOExtPath: " + sioextPath);
                var fileVersion = FileVersionInfo.GetVersionInfo(sioextPath).FileVersion;
                _logger.Info("FileVersion: " + fileVersion);

                //古いバージョンを示すキーを削除
                var guid = "{D37B5F18-073C-4987-B73D-F1BCFDF7F3A3}";
                _logger.Info("CLSID: " + guid);


                using (var inprocServerKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + guid + @"\InprocServer32", true))
                {
                    var subkeys = inprocServerKey.GetSubKeyNames();
                    _logger.Info($"SubKeyCount: {subkeys.Length}");
                    foreach (var subkey in subkeys)
                    {
                        _logger.Info("KeyName: " + subkey);
                        if (subkey != fileVersion)
                        {
                            _logger.Info("Delete!");
                            inprocServerKey.DeleteSubKeyTree(subkey, false);
                        }
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Starts the service if it is installed and returns without waiting for it to run; a
        /// missing service is skipped.
        /// </summary>
        private static void StartService(string serviceName)
        {
            var service = ServiceController.GetServices().Where(s => s.ServiceName.Equals(serviceName, StringComparison.InvariantCultureIgnoreCase));
            if (service.Any())
            {
                using (var sc = service.First())
                {
                    sc.Start();
                }
            }
        }

        /// <summary>
        /// Kills every process with that name in every session, without waiting for them to exit.
        /// </summary>
        private static void KillProcess(string processName)
        {
            Process.GetProcessesByName(processName).ToList().ForEach(x => { x.Kill(); });
        }

        /// <summary>
        /// Starts a hidden cmd that waits 3 seconds (choice defaults to Y) and then deletes every
        /// *_OLD file under the updater's folder and its subfolders (/S). The updater does not wait
        /// for it to finish.
        /// </summary>
        private static void DeleteOld()
        {
            var updaterPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            //アップデート反映時に残っているファイル(Mutex解除前のアプリケーション等)を3秒後に削除する
            var startInfo = new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Arguments = $"/C choice /C Y /N /D Y /T 3 & del /S /Q \"{updaterPath}\\*_OLD\"",
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            };
            Process.Start(startInfo);
        }

        /// <summary>
        /// Starts processName.exe from _basePath in the active console user's session. It runs the
        /// launcher with that path as its argument, under a primary token copied from the session's
        /// explorer process. When explorer's token is not elevated, its linked token is used
        /// instead, so the launcher gets the elevated token. Waits for the launcher to exit.
        /// Returns without starting anything when no explorer runs in that session.
        /// </summary>
        private static void StartProcess(string processName)
        {
            _logger.Trace("");

            SafeTokenHandle duplicateTokenHandle = null;
            try
            {
                bool isElevated;
                // GetActiveUserSessionId gives -1 when no session is active; no process has that
                // session ID, so the token comes back null and the method returns early.
                using (var hUserToken = DuplicateProcessToken(GetActiveUserSessionId(), "explorer", out isElevated))
                {
                    _logger.Debug($"User process is elevated: {isElevated}");
                    if (hUserToken == null)
                    {
                        //ログオン中のユーザーがいない場合は起動しない(ログオン後にサービスが起動する)
                        return;
                    }
                    if (hUserToken.IsInvalid)
                    {
                        throw new Exception("Invalid token.");
                    }

                    SafeTokenHandle elevationTokenHandle = null;
                    IntPtr pLinkedToken = IntPtr.Zero;
                    try
                    {
                        if (!isElevated)
                        {
                            // One pointer-sized buffer receives TOKEN_LINKED_TOKEN, which holds
                            // only the linked token's handle.
                            pLinkedToken = Marshal.AllocHGlobal(IntPtr.Size);
                            int returnLength;
                            if (!NativeMethods.GetTokenInformation(hUserToken, TOKEN_INFORMATION_CLASS.TokenLinkedToken, pLinkedToken, IntPtr.Size, out returnLength))
                            {
                                throw new Win32Exception(Marshal.GetLastWin32Error());
                            }
                            // The linked handle is wrapped so the finally below closes it once
                            // DuplicateTokenEx has made its copy.
                            elevationTokenHandle = new SafeTokenHandle(Marshal.ReadIntPtr(pLinkedToken));
                        }

                        var securityAttributes = new SECURITY_ATTRIBUTES();
                        securityAttributes.nLength = (uint)Marshal.SizeOf(securityAttributes);

                        // CreateProcessAsUser needs a primary token, so this duplicates one from
                        // the linked token when one was taken, or else from explorer's own token.
                        if (!NativeMethods.DuplicateTokenEx(
                            elevationTokenHandle ?? hUserToken,
                            (uint)(TokenAccessLevels.Query | TokenAccessLevels.Duplicate | TokenAccessLevels.AssignPrimary),
                            ref securityAttributes,
                            SECURITY_IMPERSONATION_LEVEL.SecurityIdentification,
                            TOKEN_TYPE.TokenPrimary,
                            out duplicateTokenHandle))
                        {
                            int error = Marshal.GetLastWin32Error();
                            _logger.Error("Duplicate process token error.");
                            throw new Win32Exception(error);
                        }
                    }
                    finally
                    {
                        elevationTokenHandle?.Dispose();
                        if (pLinkedToken != IntPtr.Zero)
                        {
                            Marshal.FreeHGlobal(pLinkedToken);
                        }
                    }

                    // The process is created while impersonating the user; disposing the context
                    // ends the impersonation.
                    using (var impersonatedUser = new System.Security.Principal.WindowsIdentity(duplicateTokenHandle.DangerousGetHandle()))
                    using (var ctx = impersonatedUser.Impersonate())
                    {
                        if (ctx == null)
                        {
                            throw new Exception("Invalid impersonation context.");
                        }

                        var saAttr = new SECURITY_ATTRIBUTES();
                        saAttr.bInheritHandle = true;
                        saAttr.nLength = (uint)Marshal.SizeOf(saAttr);

                        IntPtr pEnv = IntPtr.Zero;
                        // With inherit false, the block holds only the user's variables, not those
                        // of this process.
                        if (!NativeMethods.CreateEnvironmentBlock(ref pEnv, duplicateTokenHandle, false))
                        {
                            _logger.Error("Create environment block error.");
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }

                        var startupInfo = new STARTUPINFO();
                        startupInfo.cb = (uint)Marshal.SizeOf(startupInfo);
                        // Targets the interactive window station's default desktop, so the
                        // launched program can show on the user's screen.
                        startupInfo.lpDesktop = @"WinSta0\Default";
                        // STARTF_USESTDHANDLES | STARTF_USESHOWWINDOW
                        startupInfo.dwFlags = 0x00000100 | 0x00000001;
                        // SW_HIDE
                        startupInfo.wShowWindow = 0;

                        PROCESS_INFORMATION pi = new PROCESS_INFORMATION();

                        // The application is the launcher in the program folder. The command line
                        // repeats the launcher's name as argument zero and passes the quoted full
                        // path of the target executable as argument one.
                        if (!NativeMethods.CreateProcessAsUser(
                            duplicateTokenHandle,
                            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.App.Launcher.exe"),
                            "EVTEZO.Client.App.Launcher.exe \"" + Path.Combine(_basePath, processName + ".exe") + "\"",
                            ref saAttr,
                            ref saAttr,
                            true,
                            0x00000400, // CREATE_UNICODE_ENVIRONMENT
                            pEnv,
                            null,
                            ref startupInfo,
                            ref pi))
                        {
                            int error = Marshal.GetLastWin32Error();
                            _logger.Error("Create process as user error.");
                            NativeMethods.DestroyEnvironmentBlock(pEnv);
                            throw new Win32Exception(error);
                        }

                        uint exitCode = 1;
                        if (pi.hProcess != IntPtr.Zero)
                        {
                            // Blocks with no timeout, because uint.MaxValue is INFINITE, until the
                            // launcher exits.
                            NativeMethods.WaitForSingleObject(pi.hProcess, uint.MaxValue);
                            NativeMethods.GetExitCodeProcess(pi.hProcess, ref exitCode);
                        }

                        // Both handles returned by CreateProcessAsUser are closed here.
                        NativeMethods.CloseHandle(pi.hProcess);
                        NativeMethods.CloseHandle(pi.hThread);

                        if (pEnv != IntPtr.Zero)
                        {
                            NativeMethods.DestroyEnvironmentBlock(pEnv);
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
            finally
            {
                // Runs on every path, including the early return when no user is logged on, where
                // the handle is still null.
                duplicateTokenHandle?.Dispose();
            }
        }

        /// <summary>
        /// Returns the ID of the first session in the WTSActive state, or -1 when none is active or
        /// enumeration fails. The returned array is walked by adding the struct size to the
        /// pointer, then freed with WTSFreeMemory.
        /// </summary>
        private static int GetActiveUserSessionId()
        {
            int activeSessionId = -1;
            IntPtr pSessionInfo = IntPtr.Zero;
            int count = 0;

            // A zero server handle means the local machine; reserved must be 0 and version must be
            // 1.
            if (NativeMethods.WTSEnumerateSessions(IntPtr.Zero, 0, 1, ref pSessionInfo, ref count))
            {
                int size = Marshal.SizeOf(typeof(WTS_SESSION_INFO));
                long current = (long)pSessionInfo;

                for (int i = 0; i < count; i++)
                {
                    WTS_SESSION_INFO sessionInfo = (WTS_SESSION_INFO)Marshal.PtrToStructure(
                        (IntPtr)current, typeof(WTS_SESSION_INFO));
                    current += size;

                    if (sessionInfo.State == WTS_CONNECTSTATE_CLASS.WTSActive)
                    {
                        activeSessionId = sessionInfo.SessionID;
                        break;
                    }
                }

                NativeMethods.WTSFreeMemory(pSessionInfo);
            }

            _logger.Info($"Current active session id : {activeSessionId}");
            return activeSessionId;
        }

        /// <summary>
        /// Finds the first process named processName in sessionId and returns a primary token
        /// duplicated from its token; isElevated is set from that process. Returns null with
        /// isElevated false when no such process exists. The intermediate process token is always
        /// disposed; the caller owns the returned duplicate.
        /// </summary>
        private static SafeTokenHandle DuplicateProcessToken(int sessionId, string processName, out bool isElevated)
        {
            SafeTokenHandle hPToken = null;
            SafeTokenHandle hUserToken = null;
            isElevated = false;

            var processes = Process.GetProcessesByName(processName);
            foreach (var process in processes)
            {
                if (process.SessionId == sessionId)
                {
                    try
                    {
                        // Only Duplicate access is requested, which is all that DuplicateTokenEx
                        // needs from the source token.
                        if (!NativeMethods.OpenProcessToken(process.Handle, (int)TokenAccessLevels.Duplicate, out hPToken))
                        {
                            _logger.Error("Open process token error.");
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }

                        SECURITY_ATTRIBUTES tokenAttribute = new SECURITY_ATTRIBUTES();
                        tokenAttribute.nLength = (uint)Marshal.SizeOf(tokenAttribute);

                        if (!NativeMethods.DuplicateTokenEx(
                            hPToken,
                            (uint)(TokenAccessLevels.Query | TokenAccessLevels.Duplicate | TokenAccessLevels.AssignPrimary),
                            ref tokenAttribute,
                            SECURITY_IMPERSONATION_LEVEL.SecurityIdentification,
                            TOKEN_TYPE.TokenPrimary,
                            out hUserToken))
                        {
                            _logger.Error("Duplicate process token error.");
                            throw new Win32Exception(Marshal.GetLastWin32Error());
                        }
                    }
                    finally
                    {
                        hPToken?.Dispose();
                    }

                    // Elevation is read through a separate token of the same process, opened with
                    // Query access.
                    isElevated = IsProcessElevated(process.Handle);
                    break;
                }
            }

            return hUserToken;
        }

        /// <summary>
        /// Opens the process token with Query access and reads TOKEN_ELEVATION; returns true when
        /// TokenIsElevated is nonzero. The finally releases the token and the buffer even when a
        /// call throws.
        /// </summary>
        private static bool IsProcessElevated(IntPtr hProcess)
        {
            bool result = false;
            SafeTokenHandle hProcessToken = null;
            int elevationResultSize = 0;
            IntPtr pTokenElevation = IntPtr.Zero;

            try
            {
                if (!NativeMethods.OpenProcessToken(hProcess, (int)TokenAccessLevels.Query, out hProcessToken))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                elevationResultSize = Marshal.SizeOf(typeof(TOKEN_ELEVATION));
                pTokenElevation = Marshal.AllocHGlobal(elevationResultSize);

                if (pTokenElevation == IntPtr.Zero)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                if (!NativeMethods.GetTokenInformation(
                    hProcessToken,
                    TOKEN_INFORMATION_CLASS.TokenElevation,
                    pTokenElevation,
                    elevationResultSize,
                    out elevationResultSize))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                TOKEN_ELEVATION tokenElevation = (TOKEN_ELEVATION)Marshal.PtrToStructure(pTokenElevation, typeof(TOKEN_ELEVATION));
                result = tokenElevation.TokenIsElevated != 0;
            }
            finally
            {
                if (hProcessToken != null)
                {
                    hProcessToken.Close();
                    hProcessToken = null;
                }

                if (pTokenElevation != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pTokenElevation);
                    pTokenElevation = IntPtr.Zero;
                    elevationResultSize = 0;
                }
            }

            return result;
        }
    }
}
