using System.ServiceProcess;
using EVTEZO.Client.Common;
using EVTEZO.Client.Service.Lib;

namespace EVTEZO.Client.Service.Watchdog
{
    public class WindowsService : ServiceBase
    {
        private readonly ILogger _logger = Logger.Instance;
        private readonly Configuration _configuration;
        private readonly Watchdog _watchdog;

        public static WindowsService Instance { get; set; }
        /// <summary>
        /// The single instance is created in the static constructor. Program and the installer read
        /// the name and labels from it.
        /// </summary>
        static WindowsService()
        {
            Instance = new WindowsService();
        }

        public string ServiceDisplayName { get; }
        public string ServiceDescription { get; }

        private WindowsService()
        {
            ServiceName = "EVTEZO.Client.Service.Watchdog";
            ServiceDisplayName = "AIP Plus Client Watchdog Service";
            ServiceDescription = "melvemex AIP Plus 클라이언트 Watchdog 서비스";

            // The configuration is keyed by the service name and raises change events. The
            // CheckVal change handler reapplies access rights.
            _configuration = Configuration.GetInstance(ServiceName);
            _configuration.ConfigChanged += ConfigurationChanged;

            _watchdog = new Watchdog(_logger, _configuration);
        }

        protected override void OnStart(string[] args)
        {
            StartService();
        }

        protected override void OnStop()
        {
            StopService();
        }

        private void ConfigurationChanged(ChangedProperty property)
        {
            switch (property)
            {
                case ChangedProperty.CheckVal:
                    SetServicePermissions(_configuration.CheckVal);
                    break;
            }
        }

        private void SetServicePermissions(int checkval, IServiceManager serviceManager = null)
        {
            if (serviceManager != null)
            {
                // A CheckVal of 0 removes admin access rights from this service. Any other value
                // restores the defaults.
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
                using (IServiceManager ownServiceManager = ServiceManagerFactory.CreateInstance(ServiceName, _logger))
                {
                    if (checkval == 0)
                    {
                        ownServiceManager.RemoveAdminAccessRights();
                    }
                    else
                    {
                        ownServiceManager.SetDefaultAccessRights();
                    }
                }
            }
        }

        public void StartService()
        {
            _logger.Info("**************************************************");
            _logger.Info(" AIP Plus Client Watchdog Service 시작");
            _logger.Info("**************************************************");

            using (IServiceManager serviceManager = ServiceManagerFactory.CreateInstance(ServiceName, _logger))
            {
                // These service settings are reapplied on every start, so outside changes are
                // undone. Permissions follow the current CheckVal.
                serviceManager.SetSafeModeSupport(true, true);
                serviceManager.SetRecoveryProperty();
                serviceManager.SetStartTypeToAutomatic();
                SetServicePermissions(_configuration.CheckVal, serviceManager);
            }

            _watchdog.Start();
        }

        public void StopService()
        {
            _logger.Info("**************************************************");
            _logger.Info(" AIP Plus Client Watchdog Service 종료");
            _logger.Info("**************************************************");

            // Default access rights are restored before the watchdog stops, so the service can be
            // managed again once it is down.
            using (IServiceManager serviceManager = ServiceManagerFactory.CreateInstance(ServiceName, _logger))
            {
                serviceManager.SetDefaultAccessRights();
            }
            _watchdog.Stop();
        }
    }
}
