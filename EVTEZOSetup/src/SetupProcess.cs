using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceModel;
using EVTEZO.Client.Common.Interface;
using EVTEZOSetup.Extensions;
using EVTEZOSetup.Properties;
using Microsoft.Win32;

namespace EVTEZOSetup
{
    /// <summary>
    /// Runs the install in the order of the PAGE01 step texts, reporting each step to the wizard
    /// when there is one. A failed step throws; the caller then calls UninstallForce.
    /// </summary>
    internal class SetupProcess
    {
        private const string BaseRegistryPath = @"SOFTWARE\Landatix\EVTEZO";
        /// <summary>
        /// Logical name prefix of the package files embedded by EVTEZOSetup.csproj.
        /// </summary>
        private const string PackagePrefix = "EVTEZOSetup.Package.";
        private const string IconOverlayHandler = "EVTEZO.Client.SIOHandler.dll";
        /// <summary>
        /// The service is installed before the watchdog that keeps it running.
        /// </summary>
        private static readonly string[] Services = { "EVTEZO.Client.Service", "EVTEZO.Client.Service.Watchdog" };

        private readonly MainForm _form;
        private readonly bool _noRestartExplorer;
        private readonly IStringResource _strings = StringResourceFactory.GetStringResource();

        /// <summary>
        /// The install folder, under Program Files like the data folder under ProgramData.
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

        public SetupProcess(MainForm form, bool noRestartExplorer)
        {
            _form = form;
            _noRestartExplorer = noRestartExplorer;
        }

        public void StartProcess()
        {
            try
            {
                ShowStep(_strings.PAGE01_STEP00);
                RemovePreviousInstall();

                ShowStep(_strings.PAGE01_STEP02);
                ExtractPackage();

                ShowStep(_strings.PAGE01_STEP03);
                SetRegistry();

                ShowStep(_strings.PAGE01_STEP04);
                InstallServices();

                ShowStep(_strings.PAGE01_STEP05);
                FinalizeInstall();
            }
            catch
            {
                ShowStep(_strings.PAGE01_STEP01);
                throw;
            }
        }

        /// <summary>
        /// Takes back what the install wrote: the services, the registry entries and the install
        /// folder. Services that fail to uninstall do not stop the rest.
        /// </summary>
        public void UninstallForce()
        {
            foreach (string service in Services.Reverse())
            {
                string servicePath = Path.Combine(InstallPath, service + ".exe");
                if (File.Exists(servicePath))
                {
                    Run(servicePath, "/uninstall");
                }
            }

            Registry.LocalMachine.DeleteSubKeyTree(BaseRegistryPath, false);
            Registry.LocalMachine.DeleteSubKeyTree(AddRemoveRegistryPath, false);

            if (Directory.Exists(InstallPath))
            {
                Directory.Delete(InstallPath, true);
            }
        }

        private void ShowStep(string text)
        {
            _form?.ShowStep(text);
        }

        /// <summary>
        /// A previous install is removed by its own uninstaller, silently.
        /// </summary>
        private void RemovePreviousInstall()
        {
            string uninstallPath = Path.Combine(InstallPath, "Uninstall.exe");
            if (File.Exists(uninstallPath))
            {
                string version = FileVersionInfo.GetVersionInfo(uninstallPath).FileVersion;
                if (Run(uninstallPath, "/s:" + Program.AssemblyGuid) != 0)
                {
                    throw new Exception(string.Format(_strings.PAGEER_LABEL_INSTALLED, " " + version));
                }
            }
        }

        private void ExtractPackage()
        {
            Directory.CreateDirectory(InstallPath);

            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (string resourceName in assembly.GetManifestResourceNames().Where(x => x.StartsWith(PackagePrefix, StringComparison.Ordinal)))
            {
                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
                using (FileStream fileStream = File.Create(Path.Combine(InstallPath, resourceName.Substring(PackagePrefix.Length))))
                {
                    resourceStream.CopyTo(fileStream);
                }
            }
        }

        private void SetRegistry()
        {
            Settings settings = Settings.Default;
            List<RegistrySetting> registrySettings = new List<RegistrySetting>
            {
                new RegistrySetting(BaseRegistryPath, "SERVER", GetPolicyServerEndpoint(), RegistryValueKind.String),
                new RegistrySetting(BaseRegistryPath, "USEPTA", settings.USE_PTA ? "1" : "0", RegistryValueKind.DWord),
                // The service fetches the policy on its first start and then clears this value.
                new RegistrySetting(BaseRegistryPath, "INITPOLICY", "1", RegistryValueKind.DWord),
            };

            if (settings.SET_ADDREMOVE)
            {
                registrySettings.Add(new RegistrySetting(AddRemoveRegistryPath, "DisplayName", "AIP Plus Client", RegistryValueKind.String));
                registrySettings.Add(new RegistrySetting(AddRemoveRegistryPath, "DisplayVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString(), RegistryValueKind.String));
                registrySettings.Add(new RegistrySetting(AddRemoveRegistryPath, "Publisher", "Landatix", RegistryValueKind.String));
                registrySettings.Add(new RegistrySetting(AddRemoveRegistryPath, "InstallLocation", InstallPath, RegistryValueKind.String));
                registrySettings.Add(new RegistrySetting(AddRemoveRegistryPath, "UninstallString", "\"" + Path.Combine(InstallPath, "Uninstall.exe") + "\" /u:" + Program.AssemblyGuid, RegistryValueKind.String));
            }

            foreach (RegistrySetting registrySetting in registrySettings)
            {
                Registry.LocalMachine.SetValue(registrySetting.Path, registrySetting.Name, registrySetting.Value, registrySetting.Kind);
            }
        }

        /// <summary>
        /// POLICY_SERVER_ENDPOINT, unless INIT_SERVER_ENDPOINT names a server that tells the policy
        /// endpoint for this machine's domain role, domain and user.
        /// </summary>
        private string GetPolicyServerEndpoint()
        {
            if (string.IsNullOrEmpty(Settings.Default.INIT_SERVER_ENDPOINT))
            {
                return Settings.Default.POLICY_SERVER_ENDPOINT;
            }

            try
            {
                int domainRole = 0;
                string domain = string.Empty;
                string userName = string.Empty;
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select DomainRole, Domain, UserName from Win32_ComputerSystem"))
                using (ManagementObjectCollection collection = searcher.Get())
                {
                    foreach (ManagementObject computerSystem in collection)
                    {
                        domainRole = Convert.ToInt32(computerSystem["DomainRole"]);
                        domain = computerSystem["Domain"] as string;
                        userName = computerSystem["UserName"] as string;
                        break;
                    }
                }

                BasicHttpsBinding binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport);
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                using (ChannelFactory<IInitializeServer> factory = new ChannelFactory<IInitializeServer>(binding, new EndpointAddress(Settings.Default.INIT_SERVER_ENDPOINT)))
                {
                    IInitializeServer serviceProxy = factory.CreateChannel();
                    string endpoint = serviceProxy.GetPolicyEndpoint(domainRole, domain, userName).GetAwaiter().GetResult();
                    ((ICommunicationObject)serviceProxy).Close();
                    return endpoint;
                }
            }
            catch (Exception)
            {
                throw new Exception(_strings.ERROR_INITSERVER);
            }
        }

        /// <summary>
        /// Each service exe installs and starts itself with its /install switch.
        /// </summary>
        private void InstallServices()
        {
            foreach (string service in Services)
            {
                if (Run(Path.Combine(InstallPath, service + ".exe"), "/install") != 0)
                {
                    throw new Exception(string.Format(_strings.PAGEER_SERVICE_ERROR, service));
                }
            }
        }

        /// <summary>
        /// Registers the shell icon-overlay handler where the package holds it; Explorer loads it
        /// only after a restart, which the wizard asks for.
        /// </summary>
        private void FinalizeInstall()
        {
            string handlerPath = Path.Combine(InstallPath, IconOverlayHandler);
            if (Settings.Default.USE_ICONOVERLAY && File.Exists(handlerPath))
            {
                if (!RegisterIconOverlay(handlerPath))
                {
                    throw new Exception(_strings.PAGEER_REGISTER_SIOH);
                }

                if (_form != null ? _form.ConfirmRestartExplorer() : !_noRestartExplorer)
                {
                    foreach (Process explorer in Process.GetProcessesByName("explorer"))
                    {
                        using (explorer)
                        {
                            explorer.Kill();
                            explorer.WaitForExit();
                        }
                    }
                    Process.Start(Path.Combine(Environment.GetEnvironmentVariable("WINDIR"), "explorer.exe")).Dispose();
                }
            }
        }

        private static bool RegisterIconOverlay(string handlerPath)
        {
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
            {
                string frameworkPath = ndpKey?.GetValue("InstallPath") as string;
                if (string.IsNullOrEmpty(frameworkPath) || !File.Exists(Path.Combine(frameworkPath, "RegAsm.exe")))
                {
                    return false;
                }
                return Run(Path.Combine(frameworkPath, "RegAsm.exe"), "\"" + handlerPath + "\" /codebase") == 0;
            }
        }

        /// <summary>
        /// Runs a program of the package without a window and returns its exit code.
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
