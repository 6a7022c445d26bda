/*
 * Runs the installer silently with Program Files pointed, through its environment variable, at a
 * per-test temporary folder. The constructor sets the variable, and Dispose restores it and
 * deletes the folder. One test expects the install to fail at service registration, checks the
 * files and registry values written before that, then removes everything with UninstallForce. The
 * other points the initial server at an unreachable local port and expects failure before any
 * registry key is written.
 */
using System;
using System.IO;
using EVTEZOSetup;
using EVTEZOSetup.Properties;
using Microsoft.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    public class SetupTests : IDisposable
    {
        private const string BaseKey = "SOFTWARE\\Landatix\\EVTEZO";

        // Program Files is a folder of the test's own, so the install lands there.
        private readonly string _programFiles = Path.Combine(Path.GetTempPath(), "evtezo-setup-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured when the instance is built, before the constructor overrides the variable, so
        /// Dispose can restore it.
        /// </summary>
        private readonly string _savedProgramFiles = Environment.GetEnvironmentVariable("ProgramFiles");

        public SetupTests()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", _programFiles);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", _savedProgramFiles);
            if (Directory.Exists(_programFiles)) Directory.Delete(_programFiles, true);
        }

        [Fact]
        public void SilentInstallWritesProgramsAndRegistryThenRollsBackWhenTheServicesCannotInstall()
        {
            var setup = new SetupProcess(null, false);
            // Record.Exception captures the failure instead of ending the test, so the partial
            // install can still be checked.
            var error = Record.Exception(() => setup.StartProcess());

            // No service manager here: the service's own /install fails.
            Assert.Equal(string.Format(StringResourceFactory.GetStringResource().PAGEER_SERVICE_ERROR, "EVTEZO.Client.Service"), error.Message);
            foreach (var file in new[] { "EVTEZO.Client.Service.exe", "EVTEZO.Client.Common.dll", "NLog.dll", "Uninstall.exe" })
                Assert.True(File.Exists(Path.Combine(SetupProcess.InstallPath, file)), file);
            using (var key = Registry.LocalMachine.OpenSubKey(BaseKey))
            {
                Assert.Equal(Settings.Default.POLICY_SERVER_ENDPOINT, key.GetValue("SERVER"));
                // The flag values read back as boxed ints, which compare equal to 1.
                Assert.Equal(1, key.GetValue("USEPTA"));
                Assert.Equal(1, key.GetValue("INITPOLICY"));
            }
            using (var key = Registry.LocalMachine.OpenSubKey(SetupProcess.AddRemoveRegistryPath))
                Assert.Equal("\"" + Path.Combine(SetupProcess.InstallPath, "Uninstall.exe") + "\" /u:" + Program.AssemblyGuid, key.GetValue("UninstallString"));

            setup.UninstallForce();

            Assert.False(Directory.Exists(SetupProcess.InstallPath));
            Assert.Null(Registry.LocalMachine.OpenSubKey(BaseKey));
            Assert.Null(Registry.LocalMachine.OpenSubKey(SetupProcess.AddRemoveRegistryPath));
        }

        [Fact]
        public void FailedPolicyEndpointLookupStopsBeforeTheRegistry()
        {
            // Settings.Default is shared by the process, so the override is cleared in finally
            // whatever the outcome.
            Settings.Default["INIT_SERVER_ENDPOINT"] = "https://127.0.0.1:9/InitializeServer";
            try
            {
                var setup = new SetupProcess(null, false);
                var error = Record.Exception(() => setup.StartProcess());

                Assert.Equal(StringResourceFactory.GetStringResource().ERROR_INITSERVER, error.Message);
                Assert.Null(Registry.LocalMachine.OpenSubKey(BaseKey));
                setup.UninstallForce();
                Assert.False(Directory.Exists(SetupProcess.InstallPath));
            }
            finally
            {
                Settings.Default["INIT_SERVER_ENDPOINT"] = "";
            }
        }
    }
}
