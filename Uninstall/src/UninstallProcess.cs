using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Uninstall
{
    /// <summary>
    /// Removes the product in the order of the PAGE01 step texts, reporting each step to the window
    /// when there is one. A failed step throws.
    /// </summary>
    internal class UninstallProcess
    {
        private const string BaseRegistryPath = @"SOFTWARE\Landatix\EVTEZO";
        private const string SessionManagerRegistryPath = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        /// <summary>
        /// Where MoveFileEx keeps the delete-on-reboot entries: pairs of an NT path ("\??\" before
        /// the DOS path) and an empty target.
        /// </summary>
        private const string PendingFileRenameOperations = "PendingFileRenameOperations";
        private const string IconOverlayHandler = "EVTEZO.Client.SIOHandler.dll";
        /// <summary>
        /// The watchdog goes first, so it does not start the service again while that is removed.
        /// </summary>
        private static readonly string[] Services = { "EVTEZO.Client.Service.Watchdog", "EVTEZO.Client.Service" };

        private readonly MainForm _form;
        private readonly bool _noRestartExplorer;
        private readonly IStringResource _strings = StringResourceFactory.GetStringResource();

        /// <summary>
        /// The install folder, as Setup picks it.
        /// </summary>
        internal static string InstallPath
        {
            get
            {
                return Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles"), @"Landatix\EVTEZO");
            }
        }

        internal static string AddRemoveRegistryPath
        {
            get
            {
                return @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{" + Program.AssemblyGuid + "}";
            }
        }

        public UninstallProcess(MainForm form, bool noRestartExplorer)
        {
            _form = form;
            _noRestartExplorer = noRestartExplorer;
        }

        public void StartProcess()
        {
            if (!Directory.Exists(InstallPath))
            {
                throw new Exception(_strings.PAGEER_LABEL_NOTINSTALLED);
            }

            ShowStep(_strings.PAGE01_STEP00);
            UninstallServices();

            ShowStep(_strings.PAGE01_STEP01);
            UnregisterIconOverlay();

            ShowStep(_strings.PAGE01_STEP02);
            ShutdownApplications();

            ShowStep(_strings.PAGE01_STEP03);
            RemoveRegistry();

            ShowStep(_strings.PAGE01_STEP04);
            RemoveInstallFolder();
        }

        /// <summary>
        /// Each service exe stops and removes itself with its /uninstall switch.
        /// </summary>
        public void UninstallServices()
        {
            foreach (string service in Services)
            {
                string servicePath = Path.Combine(InstallPath, service + ".exe");
                if (File.Exists(servicePath) && Run(servicePath, "/uninstall") != 0)
                {
                    throw new Exception(string.Format(_strings.PAGEER_SERVICE_ERROR, service));
                }
            }
        }

        /// <summary>
        /// Drops the delete-on-reboot entries for the install folder; other programs' entries stay.
        /// </summary>
        public void UnregisterRebootDelete()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SessionManagerRegistryPath, true))
            {
                string[] operations = key?.GetValue(PendingFileRenameOperations) as string[];
                if (operations == null)
                {
                    return;
                }

                List<string> kept = new List<string>();
                for (int i = 0; i + 1 < operations.Length; i += 2)
                {
                    if (!IsInInstallPath(operations[i]))
                    {
                        kept.Add(operations[i]);
                        kept.Add(operations[i + 1]);
                    }
                }

                if (kept.Count == 0)
                {
                    key.DeleteValue(PendingFileRenameOperations);
                }
                else
                {
                    key.SetValue(PendingFileRenameOperations, kept.ToArray(), RegistryValueKind.MultiString);
                }
            }
        }

        /// <summary>
        /// Deletes the install folder now, all but the running exe, which DeleteCurrentExe removes.
        /// </summary>
        public void DeleteSelf()
        {
            if (!Directory.Exists(InstallPath))
            {
                return;
            }

            string currentExe = Assembly.GetEntryAssembly().Location;
            foreach (string file in Directory.GetFiles(InstallPath, "*", SearchOption.AllDirectories).Where(x => !x.Equals(currentExe, StringComparison.OrdinalIgnoreCase)))
            {
                File.Delete(file);
            }
            foreach (string directory in Directory.GetDirectories(InstallPath, "*", SearchOption.AllDirectories).OrderByDescending(x => x.Length))
            {
                Directory.Delete(directory);
            }
        }

        /// <summary>
        /// A running exe can't delete itself: a hidden command deletes it, and then the emptied
        /// install folder, once the given seconds have passed.
        /// </summary>
        public void DeleteCurrentExe(int delaySeconds)
        {
            string currentExe = Assembly.GetEntryAssembly().Location;
            Process.Start(new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Arguments = $"/C choice /C Y /N /D Y /T {delaySeconds} & del /F /Q \"{currentExe}\" & rmdir /Q \"{InstallPath}\"",
                UseShellExecute = false,
                CreateNoWindow = true,
            }).Dispose();
        }

        private void ShowStep(string text)
        {
            _form?.ShowStep(text);
        }

        /// <summary>
        /// Unregisters the shell icon-overlay handler where it is installed. Explorer keeps it
        /// loaded: Explorer is restarted unless told not to, and otherwise the DLL is deleted at
        /// reboot.
        /// </summary>
        private void UnregisterIconOverlay()
        {
            string handlerPath = Path.Combine(InstallPath, IconOverlayHandler);
            if (!File.Exists(handlerPath))
            {
                return;
            }

            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                string frameworkPath = ndpKey?.GetValue("InstallPath") as string;
                if (string.IsNullOrEmpty(frameworkPath) || Run(Path.Combine(frameworkPath, "RegAsm.exe"), "/u \"" + handlerPath + "\"") != 0)
                {
                    throw new Exception(_strings.PAGEER_REGISTER_SIOH);
                }
            }

            if (!_noRestartExplorer)
            {
                RestartExplorer(handlerPath);
            }
        }

        /// <summary>
        /// Asks the Restart Manager which Explorer processes hold the file, ends them and starts
        /// Explorer again.
        /// </summary>
        private static void RestartExplorer(string path)
        {
            uint sessionHandle;
            int result = NativeMethods.RmStartSession(out sessionHandle, 0, Guid.NewGuid().ToString());
            if (result != 0)
            {
                throw new Win32Exception(result);
            }

            try
            {
                result = NativeMethods.RmRegisterResources(sessionHandle, 1, new[] { path }, 0, null, 0, null);
                if (result != 0)
                {
                    throw new Win32Exception(result);
                }

                uint needed;
                uint count = 0;
                uint rebootReasons = RM_REBOOT_REASON.RmRebootReasonNone;
                RM_PROCESS_INFO[] processInfo = null;
                result = NativeMethods.RmGetList(sessionHandle, out needed, ref count, null, ref rebootReasons);
                if (result == NativeMethods.ERROR_MORE_DATA)
                {
                    processInfo = new RM_PROCESS_INFO[needed];
                    count = needed;
                    result = NativeMethods.RmGetList(sessionHandle, out needed, ref count, processInfo, ref rebootReasons);
                }
                if (result != 0)
                {
                    throw new Win32Exception(result);
                }

                bool restart = false;
                for (int i = 0; i < count; i++)
                {
                    if (processInfo[i].ApplicationType == RM_APP_TYPE.RmExplorer)
                    {
                        using (Process explorer = Process.GetProcessById(processInfo[i].Process.dwProcessId))
                        {
                            explorer.Kill();
                            explorer.WaitForExit();
                        }
                        restart = true;
                    }
                }
                if (restart)
                {
                    Process.Start(Path.Combine(Environment.GetEnvironmentVariable("WINDIR"), "explorer.exe")).Dispose();
                }
            }
            finally
            {
                NativeMethods.RmEndSession(sessionHandle);
            }
        }

        /// <summary>
        /// Ends the running programs of the install folder, except this process.
        /// </summary>
        private static void ShutdownApplications()
        {
            int currentProcessId;
            using (Process currentProcess = Process.GetCurrentProcess())
            {
                currentProcessId = currentProcess.Id;
            }

            foreach (string exe in Directory.GetFiles(InstallPath, "*.exe"))
            {
                foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe)))
                {
                    using (process)
                    {
                        if (process.Id != currentProcessId)
                        {
                            process.Kill();
                            process.WaitForExit();
                        }
                    }
                }
            }
        }

        private static void RemoveRegistry()
        {
            Registry.LocalMachine.DeleteSubKeyTree(BaseRegistryPath, false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"*\shell\EVTEZO", false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"Directory\shell\EVTEZO", false);
            Registry.LocalMachine.DeleteSubKeyTree(AddRemoveRegistryPath, false);
        }

        /// <summary>
        /// Deletes the install folder; what is locked (the running exe, a loaded DLL) is deleted at
        /// reboot instead.
        /// </summary>
        private static void RemoveInstallFolder()
        {
            foreach (string file in Directory.GetFiles(InstallPath, "*", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                    DeleteAtReboot(file);
                }
            }

            foreach (string directory in Directory.GetDirectories(InstallPath, "*", SearchOption.AllDirectories).OrderByDescending(x => x.Length).Concat(new[] { InstallPath }))
            {
                try
                {
                    Directory.Delete(directory);
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                    DeleteAtReboot(directory);
                }
            }
        }

        private static void DeleteAtReboot(string path)
        {
            if (!NativeMethods.MoveFileEx(path, null, MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        private static bool IsInInstallPath(string path)
        {
            string dosPath = path.StartsWith(@"\??\", StringComparison.Ordinal) ? path.Substring(4) : path;
            return dosPath.Equals(InstallPath, StringComparison.OrdinalIgnoreCase) || dosPath.StartsWith(InstallPath + @"\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs a program without a window and returns its exit code.
        /// </summary>
        private static int Run(string fileName, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = Path.GetDirectoryName(fileName),
            };
            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
