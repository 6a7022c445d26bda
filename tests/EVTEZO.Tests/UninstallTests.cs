/*
 * Builds a hand-made install under a per-test Program Files folder, including a mip subfolder, and
 * restores the variable and deletes the folder in Dispose. The first test seeds the product's
 * registry keys and runs a silent uninstall, expecting the folder and every seeded key gone. The
 * second seeds PendingFileRenameOperations with source and target pairs. It expects unregistering
 * to drop only the pairs whose source is the install folder or lies within it, then expects
 * DeleteSelf to leave that folder empty.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Uninstall;
using Xunit;

namespace EVTEZO.Tests
{
    public class UninstallTests : IDisposable
    {
        private const string BaseKey = "SOFTWARE\\Landatix\\EVTEZO";
        private const string SessionManagerKey = "SYSTEM\\CurrentControlSet\\Control\\Session Manager";

        // Program Files is a folder of the test's own, holding a hand-made install.
        private readonly string _programFiles = Path.Combine(Path.GetTempPath(), "evtezo-uninstall-" + Guid.NewGuid().ToString("N"));
        private readonly string _savedProgramFiles = Environment.GetEnvironmentVariable("ProgramFiles");

        public UninstallTests()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", _programFiles);
            // Creating mip also creates the install folder itself.
            Directory.CreateDirectory(Path.Combine(UninstallProcess.InstallPath, "mip"));
            foreach (var file in new[] { "EVTEZO.Sample.exe", "EVTEZO.Sample.dll", "mip\\sample.dat" })
                File.WriteAllText(Path.Combine(UninstallProcess.InstallPath, file), "x");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ProgramFiles", _savedProgramFiles);
            if (Directory.Exists(_programFiles)) Directory.Delete(_programFiles, true);
        }

        [Fact]
        public void SilentUninstallRemovesTheInstallAndItsRegistryEntries()
        {
            // Every key seeded here is one the silent uninstall must remove.
            Registry.LocalMachine.CreateSubKey(BaseKey).SetValue("SERVER", "https://policy.test");
            Registry.ClassesRoot.CreateSubKey("*\\shell\\EVTEZO\\command").SetValue("", "menu");
            Registry.ClassesRoot.CreateSubKey("Directory\\shell\\EVTEZO\\command").SetValue("", "menu");
            Registry.LocalMachine.CreateSubKey(UninstallProcess.AddRemoveRegistryPath).SetValue("DisplayName", "AIP Plus Client");

            // As Main runs /s:<guid> without /f.
            new UninstallProcess(null, true).StartProcess();

            Assert.False(Directory.Exists(UninstallProcess.InstallPath));
            Assert.Null(Registry.LocalMachine.OpenSubKey(BaseKey));
            Assert.Null(Registry.ClassesRoot.OpenSubKey("*\\shell\\EVTEZO"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey("Directory\\shell\\EVTEZO"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(UninstallProcess.AddRemoveRegistryPath));
        }

        [Fact]
        public void RemoveTaskClearsOnlyThePendingDeletesInTheInstallFolderThenEmptiesIt()
        {
            // MoveFileEx keeps Windows paths, "\??\" before the DOS path.
            string file = UninstallProcess.InstallPath + "\\EVTEZO.Sample.dll";
            using (var key = Registry.LocalMachine.CreateSubKey(SessionManagerKey))
                key.SetValue("PendingFileRenameOperations", new[] { "\\??\\" + file, "", "\\??\\C:\\Other\\keep.dll", "", "\\??\\" + UninstallProcess.InstallPath.ToUpperInvariant(), "", "\\??\\" + UninstallProcess.InstallPath + "2\\keep.dll", "" }, RegistryValueKind.MultiString);

            // As Main runs /rmtask, up to the delayed delete of the running exe.
            var uninstall = new UninstallProcess(null, false);
            uninstall.UnregisterRebootDelete();
            uninstall.DeleteSelf();

            using (var key = Registry.LocalMachine.OpenSubKey(SessionManagerKey))
            {
                // The empty target of a pair reads back as null under Mono.
                var pending = (string[])key.GetValue("PendingFileRenameOperations");
                // Two pairs of two entries remain; the kept sources sit at indices 0 and 2.
                Assert.Equal(4, pending.Length);
                Assert.Equal("\\??\\C:\\Other\\keep.dll", pending[0]);
                Assert.Equal("\\??\\" + UninstallProcess.InstallPath + "2\\keep.dll", pending[2]);
            }
            // The folder still exists but is empty.
            Assert.Empty(Directory.GetFileSystemEntries(UninstallProcess.InstallPath));
        }
    }
}
