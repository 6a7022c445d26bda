using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using EVTEZO.Client.Common;
using EVTEZO.Client.Service.Lib;
using EVTEZO.Client.Service.Watchdog;
using Microsoft.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    public class WatchdogTests
    {
        private class RecordingServiceManager : IServiceManager
        {
            public readonly List<string> Calls = new List<string>();
            public void SetSafeModeSupport(bool minimal, bool network) => Calls.Add("SafeMode");
            public void SetRecoveryProperty() => Calls.Add("Recovery");
            public void SetStartTypeToAutomatic() => Calls.Add("Automatic");
            public void RemoveAdminAccessRights() => Calls.Add("RemoveAdmin");
            public void SetDefaultAccessRights() => Calls.Add("Default");
            public void StartService() => Calls.Add("Start");
            public void Dispose() { }
        }

        [Fact]
        public void CheckValZeroRemovesAdminRightsOthersRestoreTheDefaults()
        {
            var setPermissions = typeof(WindowsService).GetMethod("SetServicePermissions", BindingFlags.NonPublic | BindingFlags.Instance);
            var manager = new RecordingServiceManager();
            setPermissions.Invoke(WindowsService.Instance, new object[] { 0, manager });
            setPermissions.Invoke(WindowsService.Instance, new object[] { 1, manager });
            setPermissions.Invoke(WindowsService.Instance, new object[] { 7, manager });
            Assert.Equal(new List<string> { "RemoveAdmin", "Default", "Default" }, manager.Calls);
        }

        [Fact]
        public void LoopKeepsRunningAfterAFailingPass()
        {
            var config = ConfigurationTests.Fresh();
            config.WatchdogInterval = 50;
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\Landatix\\EVTEZO").SetValue("CheckVal", 0);
            var watchdog = new Watchdog(Logger.Instance, config);
            watchdog.Start();
            try
            {
                // No target process runs here, so every pass ends in the service lookup, which
                // throws on this machine; later passes still pick up CheckVal.
                Thread.Sleep(300);
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Landatix\\EVTEZO").SetValue("CheckVal", 5);
                for (int i = 0; i < 40 && config.CheckVal != 5; i++) Thread.Sleep(50);
                Assert.Equal(5, config.CheckVal);
            }
            finally
            {
                watchdog.Stop();
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\Landatix\\EVTEZO").SetValue("CheckVal", 0);
            }
        }

        [Fact]
        public void PassKillsAnUnverifiedProcessFoundByTheTargetProcessName()
        {
            // A copy of sleep under a name of its own stands for a target whose executable name
            // differs from its service name; it holds no mutex, so the pass kills it.
            string name = "wd" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", path);
            Process.Start("chmod", "+x " + path).WaitForExit();
            var config = ConfigurationTests.Fresh();
            config.WatchdogInterval = 50;
            config.WatchdogTargetServiceName = "svc" + name;
            config.WatchdogTargetProcessName = name;
            var watchdog = new Watchdog(Logger.Instance, config);
            using (var target = Process.Start(path, "30"))
            {
                watchdog.Start();
                try
                {
                    Assert.True(target.WaitForExit(5000));
                }
                finally
                {
                    watchdog.Stop();
                    if (!target.HasExited) target.Kill();
                    File.Delete(path);
                }
            }
        }
    }
}
