/*
 * Hosts the client as a Windows service and offers a command line to install it, remove it or run
 * it in a console. WindowsService is a single instance built by its static constructor, and
 * OnStart and OnStop forward to StartService and StopService. StartService sets service manager
 * options and builds the update managers, scheduler and app host in dependency order; StopService
 * stops them again. Configuration change events are routed to the matching component or to the
 * Explorer context-menu registry keys. Main hooks assembly resolution so that DLLs embedded as
 * resources can load, then chooses the action from its single argument.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace EVTEZO.Client.Service
{
    /// <summary>
    /// Hosts the AIP Plus client Windows service
    /// </summary>
    public class WindowsService : ServiceBase
    {
        /// <summary>
        /// Set once by the static constructor; service mode, console mode, install and uninstall
        /// all read names and call methods through this one object.
        /// </summary>
        public static WindowsService Instance { get; set; }
        private readonly EVTEZO.Client.Common.Configuration _configuration;
        /// <summary>
        /// Taken at construction, so logging works before StartService builds anything.
        /// </summary>
        private readonly EVTEZO.Client.Common.ILogger _logger = EVTEZO.Client.Common.Logger.Instance;

        /// <summary>
        /// These stay null until StartService runs; handlers that can fire earlier reach them
        /// through ?..
        /// </summary>
        private EVTEZO.Client.Service.Lib.AppServiceHost _appServiceHost;
        private EVTEZO.Client.Service.Lib.ServiceMonitor _serviceMonitor;
        private EVTEZO.Client.Service.Lib.PolicyUpdateManager _policyUpdateManager;
        private EVTEZO.Client.Service.Lib.FileUpdateManager _fileUpdateManager;
        private EVTEZO.Client.Service.Lib.EVTEZOScheduler _evtezoScheduler;
        private EVTEZO.Client.Common.IStringResource _strings;
        private EVTEZO.Client.Service.Lib.UserInfoUpdater _userInfoUpdater;

        public string ServiceDisplayName { get; }
        public string ServiceDescription { get; }

        static WindowsService()
        {
            WindowsService.Instance = new WindowsService();
        }

        private WindowsService()
        {
            ServiceName = "EVTEZO.Client.Service";
            this.ServiceDisplayName = "AIP Plus Client Service";
            ServiceDescription = "melvemex AIP Plus 클라이언트 서비스";
            // Without this flag, the service control manager does not deliver OnSessionChange
            // calls.
            CanHandleSessionChangeEvent = true;
            _configuration = EVTEZO.Client.Common.Configuration.GetInstance(ServiceName);
            // Subscribed at construction, before any component exists, which is why the handler
            // reaches components through ?..
            _configuration.ConfigChanged += ConfigurationChanged;
            _strings = EVTEZO.Client.Common.StringResourceFactory.GetStringResource();
        }

        // Start the Windows service.
        protected override void OnStart(string[] args)
        {
            StartService();
        }

        // Stop the Windows service.
        protected override void OnStop()
        {
            StopService();
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            try
            {
                // Only logon and logoff are logged; other reasons fall through, and the base call
                // runs after the try either way.
                switch (changeDescription.Reason)
                {
                    case SessionChangeReason.SessionLogon:
                        _logger.Info("OnSessionChange : SessionLogon");
                        break;
                    case SessionChangeReason.SessionLogoff:
                        _logger.Info("OnSessionChange : SessionLogoff");
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }

            base.OnSessionChange(changeDescription);
        }

        #region Configuration
        /// <summary>
        /// Configuration 변경 확인
        /// </summary>
        /// <param name="property"></param>
        private void ConfigurationChanged(EVTEZO.Client.Common.ChangedProperty property)
        {
            try
            {
                _logger.Info(String.Format("ConfigurationChanged : {0}", property));
                switch (property)
                {
                    case EVTEZO.Client.Common.ChangedProperty.CheckVal:
                        // No manager is passed here, so SetServicePermissions creates one for this
                        // call.
                        SetServicePermissions(_configuration.CheckVal);
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.ServerEndpoint:
                        // Each component that talks to the server gets the new endpoint; any not
                        // yet built is skipped.
                        _policyUpdateManager?.SetServiceEndpoint(_configuration.ServerEndpoint);
                        _fileUpdateManager?.SetServiceEndpoint(_configuration.ServerEndpoint);
                        _userInfoUpdater?.SetServiceEndpoint(_configuration.ServerEndpoint);
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.PolicyUpdateInterval:
                        _policyUpdateManager?.ChangeInterval(_configuration.PolicyUpdateInterval);
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.FileUpdateInterval:
                        _fileUpdateManager?.ChangeInterval(_configuration.FileUpdateInterval);
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.EVTEZOScanSchedule:
                        _evtezoScheduler?.ChangeSchedule();
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.ResetJournalState:
                        Lib.UsnJournal.NtfsUsnJournalStateHelper.Reset();
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.UseApproval:
                        // Both the approval and the right-click settings feed the registry menus,
                        // which SetRightClickMenuReg rebuilds from the current values.
                        SetRightClickMenuReg();
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.UseRightClickMenu:
                        SetRightClickMenuReg();
                        break;
                    case EVTEZO.Client.Common.ChangedProperty.UseState:
                        // UseState affects both the menu and the scheduler, so both are brought
                        // back in line. SetUseState dereferences _evtezoScheduler without a null
                        // check, so it relies on StartService having already run.
                        SetRightClickMenuReg();
                        SetUseState();
                        break;
                }
            }
            catch (Exception ex)
            {
                // The property is logged again at Trace next to the error, and the exception does
                // not leave the handler.
                _logger.Trace(String.Format("ConfigurationChanged : {0}", property));
                _logger.Error(ex);
            }
        }

        private void SetRightClickMenuReg()
        {
            //cond1= '*', cond2=Directory 클래스에 등록되어 있는 하위키인 "EVTEZO" 가 보안조치여부에 따라 생성 또는 삭제됨
            try
            {
                // Turning off either switch removes both menus; DeleteSubKeyTree with false does
                // not throw when a key is absent, so repeated calls do not fail.
                if (_configuration.UseState == false || _configuration.UseRightClickMenu == false)
                {
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(@"*\shell\EVTEZO", false);
                    Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(@"Directory\shell\EVTEZO", false);
                    return;
                }
                else
                {
                    // The UI and launcher paths are built from this assembly's own folder.
                    var serviceDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\Directory\shell\EVTEZO", "", _strings.REG_MENU_FOLDER, Microsoft.Win32.RegistryValueKind.ExpandString);
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\Directory\shell\EVTEZO", "Icon", Path.Combine(serviceDirectory, "EVTEZO.Client.App.UI.exe"), Microsoft.Win32.RegistryValueKind.ExpandString);
                    // The folder entry is written whenever menus are on. Registry.SetValue creates
                    // missing keys, Explorer substitutes the chosen path for %1, and the launcher
                    // gets /menu:scan.
                    Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\Directory\shell\EVTEZO\command", "", "\"" + Path.Combine(serviceDirectory, "EVTEZO.Client.App.UI.Launcher.exe") + "\" \"%1\" \"/menu:scan\" /timeout 1000", Microsoft.Win32.RegistryValueKind.ExpandString);

                    if (_configuration.UseApproval) // 보안조치 사용여부에 따라 EVTEZO 하위클래스에 [보안 조치] 메뉴 생성 또는 삭제됨
                    {
                        Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\*\shell\EVTEZO", "", _strings.REG_MENU_FILE, Microsoft.Win32.RegistryValueKind.ExpandString);
                        Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\*\shell\EVTEZO", "Icon", Path.Combine(serviceDirectory, "EVTEZO.Client.App.UI.exe"), Microsoft.Win32.RegistryValueKind.ExpandString);
                        // The file entry uses the same launcher with /menu:approval instead.
                        Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\*\shell\EVTEZO\command", "", "\"" + Path.Combine(serviceDirectory, "EVTEZO.Client.App.UI.Launcher.exe") + "\" \"%1\" \"/menu:approval\" /timeout 1000", Microsoft.Win32.RegistryValueKind.ExpandString);
                    }
                    else
                    {
                        // With approval off, only the file menu is removed, and the folder menu
                        // stays.
                        Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(@"*\shell\EVTEZO", false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        private void SetUseState()
        {
            // Start re-arms the timer from the current schedule, and Stop disables it.
            if (_configuration.UseState)
            {
                _evtezoScheduler.Start();
            }
            else
            {
                _evtezoScheduler.Stop();
            }
        }
        #endregion

        #region StartService / StopService
        /// <summary>
        /// A checkval of 0 calls RemoveAdminAccessRights, and any other value calls
        /// SetDefaultAccessRights. A passed-in manager is used and left to its owner; otherwise one
        /// is created for this call and disposed afterwards.
        /// </summary>
        private void SetServicePermissions(int checkval, EVTEZO.Client.Service.Lib.IServiceManager serviceManager = null)
        {
            if (serviceManager != null)
            {
                if (checkval == 0)
                {
                    serviceManager.RemoveAdminAccessRights();
                }
                else
                {
                    serviceManager.SetDefaultAccessRights();
                }
            }
            else
            {
                using (var sm = Lib.ServiceManagerFactory.CreateInstance(this.ServiceName, this._logger))
                {
                    if (checkval == 0)
                    {
                        sm.RemoveAdminAccessRights();
                    }
                    else
                    {
                        sm.SetDefaultAccessRights();
                    }
                }
            }
        }

        public void StartService()
        {
            _logger.Info(@"**************************************************");
            _logger.Info(@" AIP Plus Client Service 시작");
            _logger.Info(@"**************************************************");

            using (var sm = Lib.ServiceManagerFactory.CreateInstance(this.ServiceName, this._logger))
            {
                // Service manager settings come first, and the same manager is handed to
                // SetServicePermissions, so no second instance is opened.
                sm.SetSafeModeSupport(true, true);
                sm.SetRecoveryProperty();
                sm.SetStartTypeToAutomatic();

                SetServicePermissions(_configuration.CheckVal, sm);
            }

            Lib.Utils.SetBrowserFeatures(); //사용자 세션에서 EVTEZO 앱 추가메뉴 실행될 수 있도록 브라우저 Feature 설정함

            // Order matters: UserInfoUpdater goes into the scheduler, and the policy, file and
            // scheduler objects go into AppServiceHost, so each is built before the object that
            // uses it.
            _userInfoUpdater = new Lib.UserInfoUpdater(_logger, _configuration);
            _serviceMonitor = new Lib.ServiceMonitor(_logger, _configuration);
            _policyUpdateManager = new Lib.PolicyUpdateManager(_logger, _configuration);
            _fileUpdateManager = new Lib.FileUpdateManager(_logger, _configuration);
            // Old local files are removed before the scheduler is built; the scheduler's
            // constructor can arm its timer at once when UseState is on.
            _fileUpdateManager.DeleteLocalOldFile();
            _evtezoScheduler = new Lib.EVTEZOScheduler(_logger, _configuration, _userInfoUpdater);
            _appServiceHost = new Lib.AppServiceHost(_logger, _configuration, _policyUpdateManager, _fileUpdateManager, _evtezoScheduler);
            // The menus are written last, from the configuration as it stands at start.
            this.SetRightClickMenuReg();
        }

        public void StopService()
        {
            _logger.Info(@"**************************************************");
            _logger.Info(@" AIP Plus Client Service 종료");
            _logger.Info(@"**************************************************");

            using (var sm = Lib.ServiceManagerFactory.CreateInstance(this.ServiceName, this._logger))
            {
                // Access rights go back to default on every stop, whatever CheckVal holds.
                sm.SetDefaultAccessRights();
            }

            // Every component is stopped through ?., so a stop without a prior start does not
            // throw here.
            _serviceMonitor?.Stop();
            _policyUpdateManager?.Stop();
            _fileUpdateManager?.Stop();
            _evtezoScheduler?.Stop();
            _appServiceHost?.Stop();
        }
        #endregion
    }


    static class Program
    {
        /// <summary>
        /// Create GUID from GuidAttribute in Assembly
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                // Reads the entry assembly's GuidAttribute and returns the first value, or an
                // empty string when there is none.
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((GuidAttribute)attributes[0]).Value;
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Main
        /// </summary>
        static void Main(string[] args)
        {
            //AppDomain 에 Assemble Resolve 이벤트 등록
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

            // 이중 실행 방지
            // AssemblyGuid: Assembly에 정의한 Guid
            var mutexId = string.Format("{0}_{1}", AssemblyGuid, Process.GetCurrentProcess().Id);
            // The mutex is requested with initial ownership and held until Main leaves the using
            // block.
            using (var mutex = new Mutex(true, mutexId, out var createdNew))
            {
                try
                {
                    // Run as a service
                    if (args.Length == 0)
                    {
                        // With no arguments this is the service control manager starting the
                        // process, and Run blocks until the service stops.
                        ServiceBase.Run(
                            new ServiceBase[]
                            {
                            WindowsService.Instance
                            }
                        );
                        return;
                    }

                    // Arguments are upper-cased with the invariant culture, so /install and
                    // /INSTALL both match; more than one argument falls through to the usage text.
                    if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/INSTALL")
                    {
                        // Check, if service is already installed 
                        if (!ServiceController.GetServices().Where(s => s.ServiceName.Equals(WindowsService.Instance.ServiceName, StringComparison.InvariantCultureIgnoreCase)).Any())
                        {
                            // An event log or event source left under the service name is removed
                            // before installing.
                            if (EventLog.Exists(WindowsService.Instance.ServiceName))
                            {
                                EventLog.Delete(WindowsService.Instance.ServiceName);
                            }
                            if (EventLog.SourceExists(WindowsService.Instance.ServiceName))
                            {
                                EventLog.DeleteEventSource(WindowsService.Instance.ServiceName);
                            }

                            using (var transactedInstaller = new TransactedInstaller())
                            {
                                using (var serviceInstaller = new WindowsServiceInstaller())
                                {
                                    transactedInstaller.Installers.Add(serviceInstaller);
                                    // The /assemblypath parameter tells the installer which
                                    // executable to register as the service binary; the empty
                                    // Hashtable is the state dictionary Install fills.
                                    var path = String.Format("/assemblypath={0}", Assembly.GetExecutingAssembly().Location);
                                    String[] cmdline = { path };
                                    var context = new InstallContext(null, cmdline);
                                    serviceInstaller.Context = context;
                                    serviceInstaller.Install(new Hashtable());

                                    using (var sc = new ServiceController(WindowsService.Instance.ServiceName))
                                    {
                                        // The new service is started right after it is installed.
                                        sc.Start();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An existing service with the same name, in any letter case, is left
                            // untouched.
                            Console.WriteLine("The specified service already exists.");
                        }
                    }
                    else if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/UNINSTALL")
                    {
                        var services = ServiceController.GetServices().Where(s => s.ServiceName.Equals(WindowsService.Instance.ServiceName, StringComparison.InvariantCultureIgnoreCase));

                        if (services.Any())
                        {
                            using (ServiceController sc = services.First())
                            {
                                // Only a running service is stopped first; in other states the
                                // delete runs straight away.
                                if (sc.Status == ServiceControllerStatus.Running)
                                {
                                    sc.Stop();
                                    // Waits at most 10 seconds. The delete continues even if the
                                    // wait times out.
                                    try
                                    {
                                        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                                    }
                                    catch (System.ServiceProcess.TimeoutException)
                                    {
                                    }
                                }

                                // The service is deleted by running sc.exe from the system folder,
                                // and Main waits for it to exit.
                                var psi = new ProcessStartInfo
                                {
                                    FileName = "sc.exe",
                                    Arguments = "delete " + WindowsService.Instance.ServiceName,
                                    WorkingDirectory = Environment.SystemDirectory,
                                    UseShellExecute = true
                                };


                                var proc = Process.Start(psi);
                                proc.WaitForExit();
                                proc.Close();
                            }
                        }
                        else
                        {
                            Console.WriteLine("The specified service does not exist as an installed service");
                        }
                    }
                    else if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/CONSOLE")
                    {
                        // Runs the same start and stop code without the service control manager,
                        // and stays up until a line is read from the console.
                        WindowsService.Instance.StartService();
                        Console.ReadLine();
                        WindowsService.Instance.StopService();
                    }
                    else
                    {
                        // Any other argument prints usage lines built from the assembly name.
                        string exeName = Assembly.GetExecutingAssembly().GetName().Name;
                        Console.WriteLine();
                        Console.WriteLine("Install Service :");
                        Console.WriteLine("\t" + exeName + ".exe /install");
                        Console.WriteLine();
                        Console.WriteLine("Uninstall Service :");
                        Console.WriteLine("\t" + exeName + ".exe /uninstall");
                        Console.WriteLine();
                        Console.WriteLine("Run in console mode :");
                        Console.WriteLine("\t" + exeName + ".exe /console");
                    }
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.Dispose();
                    }
                }
            }


        }

        /// <summary>
        /// Resource에 포함된 Dll 로드하기 위한 Hook
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only the simple name is kept, so a request for "Foo, Culture=neutral,
            // PublicKeyToken=null" looks for "Foo.dll".
            string resolveName = new AssemblyName(args.Name).Name + ".dll";

            var asm = Assembly.GetExecutingAssembly();
            // The first manifest resource whose name ends with that file name, ignoring case, is
            // used, so a resource under any namespace prefix matches.
            string resourceName = asm.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(resolveName, StringComparison.InvariantCultureIgnoreCase));

            if (!String.IsNullOrEmpty(resourceName))
            {
                using (Stream stream = asm.GetManifestResourceStream(resourceName))
                {
                    // The whole resource is read into memory and loaded from bytes, so the loaded
                    // assembly has no file location.
                    byte[] assemblyBytes = new byte[stream.Length];
                    stream.Read(assemblyBytes, 0, assemblyBytes.Length);
                    return Assembly.Load(assemblyBytes);
                }
            }

            // Returning null tells the runtime this handler could not supply the assembly.
            return null;
        }
    }
}
