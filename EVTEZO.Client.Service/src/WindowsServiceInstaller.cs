/*
 * Describes how the service is registered: it runs as LocalSystem and starts automatically. Its
 * name, display name and description come from WindowsService.Instance, so the installed entry
 * matches the running service.
 */
using System.Configuration.Install;
using System.ServiceProcess;

namespace EVTEZO.Client.Service
{
    /// <summary>
    /// RunInstaller(true) lets install tools find this class; Main also builds it directly for
    /// /install.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class WindowsServiceInstaller : System.Configuration.Install.Installer
    {
        private readonly ServiceProcessInstaller _serviceProcessInstaller;
        private readonly ServiceInstaller _serviceInstaller;

        public WindowsServiceInstaller()
        {
            _serviceProcessInstaller = new ServiceProcessInstaller
            {
                Account = ServiceAccount.LocalSystem
            };
            _serviceInstaller = new ServiceInstaller
            {
                StartType = ServiceStartMode.Automatic,
                ServiceName = WindowsService.Instance.ServiceName,
                DisplayName = WindowsService.Instance.ServiceDisplayName,
                Description = WindowsService.Instance.ServiceDescription
            };
            Installers.Add(_serviceProcessInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
