using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace EVTEZO.Client.Service.Watchdog
{
    [RunInstaller(true)]
    public class WindowsServiceInstaller : Installer
    {
        private readonly ServiceProcessInstaller _serviceProcessInstaller;
        private readonly ServiceInstaller _serviceInstaller;

        public WindowsServiceInstaller()
        {
            // Runs as LocalSystem, which is needed to open and kill other processes and change
            // service settings.
            _serviceProcessInstaller = new ServiceProcessInstaller
            {
                Account = ServiceAccount.LocalSystem,
            };

            // The name and labels come from the WindowsService singleton, so install and runtime
            // always use the same name.
            _serviceInstaller = new ServiceInstaller
            {
                StartType = ServiceStartMode.Automatic,
                ServiceName = WindowsService.Instance.ServiceName,
                DisplayName = WindowsService.Instance.ServiceDisplayName,
                Description = WindowsService.Instance.ServiceDescription,
            };

            Installers.Add(_serviceProcessInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
