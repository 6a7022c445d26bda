using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using EVTEZO.Client.Common;
using Microsoft.Win32;

namespace EVTEZO.Client.Service.Lib
{
    /// <summary>
    /// One named service in the Windows service control manager.
    /// </summary>
    internal interface IServiceManager : IDisposable
    {
        void SetSafeModeSupport(bool minimal, bool network);

        void SetRecoveryProperty();

        void SetStartTypeToAutomatic();

        void RemoveAdminAccessRights();

        void SetDefaultAccessRights();

        void StartService();
    }

    internal static class ServiceManagerFactory
    {
        public static IServiceManager CreateInstance(string serviceName, ILogger logger)
        {
            return new ServiceManager(serviceName, logger);
        }
    }

    /// <summary>
    /// Works through advapi32; a failing call is logged with its Win32 error and the next one
    /// still runs.
    /// </summary>
    internal class ServiceManager : IServiceManager
    {
        private const string _safeBootKey = "SYSTEM\\CurrentControlSet\\Control\\SafeBoot";

        // Everyone may query; SYSTEM has full control; administrators full control (default) or
        // only query and interrogate (removed).
        private const string _defaultSddl = "D:(A;;CCLCSWRPWPDTLOCRRC;;;SY)(A;;CCDCLCSWRPWPDTLOCRSDRCWDWO;;;BA)(A;;CCLCSWLOCRRC;;;IU)(A;;CCLCSWLOCRRC;;;SU)";
        private const string _noAdminSddl = "D:(A;;CCDCLCSWRPWPDTLOCRSDRCWDWO;;;SY)(A;;CCLCSWLOCRRC;;;BA)(A;;CCLCSWLOCRRC;;;IU)(A;;CCLCSWLOCRRC;;;SU)";

        private const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        private const uint SERVICE_ALL_ACCESS = 0xF01FF;
        private const uint SERVICE_NO_CHANGE = 0xFFFFFFFF;
        private const uint SERVICE_AUTO_START = 0x00000002;
        private const uint SERVICE_CONFIG_FAILURE_ACTIONS = 2;
        private const uint DACL_SECURITY_INFORMATION = 4;
        private const int SC_ACTION_RESTART = 1;
        private const int ERROR_SERVICE_ALREADY_RUNNING = 1056;

        private readonly string _serviceName;
        private readonly ILogger _logger;
        private readonly IntPtr _scManager;
        private readonly IntPtr _service;

        public ServiceManager(string serviceName, ILogger logger)
        {
            _serviceName = serviceName;
            _logger = logger;
            _scManager = OpenSCManager(null, null, SC_MANAGER_ALL_ACCESS);
            if (_scManager == IntPtr.Zero)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            _service = OpenService(_scManager, serviceName, SERVICE_ALL_ACCESS);
            if (_service == IntPtr.Zero)
            {
                var error = Marshal.GetLastWin32Error();
                CloseServiceHandle(_scManager);
                throw new Win32Exception(error);
            }
        }

        /// <summary>
        /// Registers the service under SafeBoot\Minimal and SafeBoot\Network, so it also starts in
        /// safe mode; false removes that entry.
        /// </summary>
        public void SetSafeModeSupport(bool minimal, bool network)
        {
            SetSafeBoot("Minimal", minimal);
            SetSafeBoot("Network", network);
        }

        private void SetSafeBoot(string mode, bool enabled)
        {
            var path = _safeBootKey + "\\" + mode + "\\" + _serviceName;
            if (enabled)
            {
                using (var key = Registry.LocalMachine.CreateSubKey(path))
                {
                    key.SetValue("", "Service");
                }
            }
            else
            {
                Registry.LocalMachine.DeleteSubKeyTree(path, false);
            }
        }

        /// <summary>
        /// Restarts the service one minute after each failure; the count resets after a day.
        /// </summary>
        public void SetRecoveryProperty()
        {
            var actions = new[] { SC_ACTION_RESTART, 60000, SC_ACTION_RESTART, 60000, SC_ACTION_RESTART, 60000 };
            var actionsPtr = Marshal.AllocHGlobal(actions.Length * sizeof(int));
            try
            {
                Marshal.Copy(actions, 0, actionsPtr, actions.Length);
                var failureActions = new SERVICE_FAILURE_ACTIONS
                {
                    dwResetPeriod = 86400,
                    cActions = actions.Length / 2,
                    lpsaActions = actionsPtr
                };
                Check(ChangeServiceConfig2(_service, SERVICE_CONFIG_FAILURE_ACTIONS, ref failureActions), "SetRecoveryProperty");
            }
            finally
            {
                Marshal.FreeHGlobal(actionsPtr);
            }
        }

        public void SetStartTypeToAutomatic()
        {
            Check(ChangeServiceConfig(_service, SERVICE_NO_CHANGE, SERVICE_AUTO_START, SERVICE_NO_CHANGE, null, null, IntPtr.Zero, null, null, null, null), "SetStartTypeToAutomatic");
        }

        public void RemoveAdminAccessRights()
        {
            SetAccessRights(_noAdminSddl, "RemoveAdminAccessRights");
        }

        public void SetDefaultAccessRights()
        {
            SetAccessRights(_defaultSddl, "SetDefaultAccessRights");
        }

        private void SetAccessRights(string sddl, string name)
        {
            var descriptor = new RawSecurityDescriptor(sddl);
            var buffer = new byte[descriptor.BinaryLength];
            descriptor.GetBinaryForm(buffer, 0);
            Check(SetServiceObjectSecurity(_service, DACL_SECURITY_INFORMATION, buffer), name);
        }

        public void StartService()
        {
            if (!StartService(_service, 0, null) && Marshal.GetLastWin32Error() != ERROR_SERVICE_ALREADY_RUNNING)
                Check(false, "StartService");
        }

        private void Check(bool succeeded, string name)
        {
            if (!succeeded)
                _logger?.Error($"{name}({_serviceName}): {new Win32Exception(Marshal.GetLastWin32Error()).Message}");
        }

        public void Dispose()
        {
            CloseServiceHandle(_service);
            CloseServiceHandle(_scManager);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SERVICE_FAILURE_ACTIONS
        {
            public int dwResetPeriod;
            public string lpRebootMsg;
            public string lpCommand;
            public int cActions;
            public IntPtr lpsaActions;
        }

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManagerW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint dwAccess);

        [DllImport("advapi32.dll", EntryPoint = "OpenServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string lpServiceName, uint dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfigW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ChangeServiceConfig(IntPtr hService, uint nServiceType, uint nStartType, uint nErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, IntPtr lpdwTagId, string lpDependencies, string lpServiceStartName, string lpPassword, string lpDisplayName);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2W", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool ChangeServiceConfig2(IntPtr hService, uint dwInfoLevel, ref SERVICE_FAILURE_ACTIONS lpInfo);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool SetServiceObjectSecurity(IntPtr hService, uint dwSecurityInformation, byte[] lpSecurityDescriptor);

        [DllImport("advapi32.dll", EntryPoint = "StartServiceW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool StartService(IntPtr hService, int dwNumServiceArgs, string[] lpServiceArgVectors);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr hSCObject);
    }
}
