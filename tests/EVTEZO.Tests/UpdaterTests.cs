/*
 * Runs the updater as a separate process from a folder holding copies of it and its libraries,
 * then checks its log and the shared AgentUpdateState. One test expects a quick idle end when no
 * update is needed. Another expects a failed download to leave a dated backup and apply nothing.
 * The last calls the private RegisterIconOverlay through reflection against hand-made registry
 * keys and an executable RegAsm script that does nothing. It expects only the handler's current
 * version key to remain.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    public class UpdaterTests
    {
        // Runs the updater as FileUpdateManager does: the UpdateFileInfo AES-encrypted into the program
        // folder's _temp, its path the one argument. The program folder is a copy of the updater and
        // what it loads, as the updater backs up and replaces its whole folder; its log goes to a
        // ProgramData of its own. Returns the log.
        private static string RunUpdater(string programFolder, UpdateFileInfo info)
        {
            // The _temp folder must exist before the encrypted request file is written into it.
            Directory.CreateDirectory(Path.Combine(programFolder, "_temp"));
            foreach (string name in new[] { "EVTEZO.Client.App.Updater.exe", "EVTEZO.Client.App.Updater.exe.config", "EVTEZO.Client.Common.dll", "EVTEZO.Client.Common.Interface.dll", "NLog.dll" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(programFolder, name));
            }
            // The request gets a random name, so runs never collide.
            string filePath = Path.Combine(programFolder, "_temp", Guid.NewGuid().ToString("n"));
            using (var encryptor = EncryptorFactory.CreateAes256(null, null))
            {
                // The serialized request is turned into bytes with Encoding.Default before
                // encryption.
                File.WriteAllBytes(filePath, encryptor.Encrypt(Encoding.Default.GetBytes(info.Serialize())));
            }

            string programData = Path.Combine(programFolder, "_programdata");
            var start = new ProcessStartInfo(Path.Combine(programFolder, "EVTEZO.Client.App.Updater.exe"), "\"" + filePath + "\"") { UseShellExecute = false };
            // Overriding ProgramData sends the updater's log into the program folder, where it is
            // read back.
            start.EnvironmentVariables["ProgramData"] = programData;
            using (var process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
            }
            // Joins every .log file at any depth, so the caller can search the text without
            // knowing the log's name.
            return string.Concat(Directory.GetFiles(programData, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        private static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("n"))).FullName;
        }

        [Fact]
        public void NoUpdateRequiredEndsIdle()
        {
            // The state is set to 1 first, so reading 0 afterwards shows the updater reset it.
            Configuration.GetInstance().AgentUpdateState = 1;
            string log = RunUpdater(NewFolder(), new UpdateFileInfo { UpdateRequired = false });
            Assert.Contains("Update is already installed.", log);
            Assert.Equal(0, Configuration.GetInstance().AgentUpdateState);
        }

        [Fact]
        public void FailedDownloadKeepsBackupAppliesNothingAndEndsIdle()
        {
            string folder = NewFolder();
            // Local port 1 is chosen to refuse the download, making it fail.
            var info = new UpdateFileInfo { UpdateRequired = true, UpdateServerEndpoint = "https://127.0.0.1:1" };
            info.Files.Add(new LocalFileInfo { FileName = "EVTEZO.Client.App.Tray.exe" });
            Configuration.GetInstance().AgentUpdateState = 1;

            string log = RunUpdater(folder, info);

            // The backup folder's date is taken when the assertion runs, so it must fall on the
            // same day as the updater run.
            Assert.True(File.Exists(Path.Combine(folder, "_temp", $"backup_{DateTime.Now:yyyy-MM-dd}", "EVTEZO.Client.App.Updater.exe")));
            Assert.Contains("DownloadFiles Start.", log);
            Assert.DoesNotContain("ApplyUpdates Start.", log);
            Assert.Equal(0, Configuration.GetInstance().AgentUpdateState);
        }

        [Fact]
        public void RegisteringTheOverlayHandlerDeletesOlderVersionKeys()
        {
            // RegAsm is a script that does nothing, in the folder the .NET Framework key names.
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "RegAsm.exe"), "#!/bin/sh\n");
            // chmod makes the script executable so it can be started as RegAsm.exe.
            Process.Start("chmod", "+x \"" + Path.Combine(folder, "RegAsm.exe") + "\"").WaitForExit();
            string handler = Path.Combine(folder, "EVTEZO.Client.SIOHandler.dll");
            // A renamed copy of a built library gives the handler a real file version. That
            // version becomes the subkey expected to survive.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Common.dll"), handler);
            string version = FileVersionInfo.GetVersionInfo(handler).FileVersion;
            const string ndp = "SOFTWARE\\Microsoft\\NET Framework Setup";
            const string clsid = "CLSID\\{D37B5F18-073C-4987-B73D-F1BCFDF7F3A3}";
            try
            {
                using (var key = Registry.LocalMachine.CreateSubKey(ndp + "\\NDP\\v4\\Full"))
                {
                    // InstallPath points the lookup at the folder holding the RegAsm script.
                    key.SetValue("InstallPath", folder);
                    key.CreateSubKey("1033").Close();
                }
                using (var key = Registry.ClassesRoot.CreateSubKey(clsid + "\\InprocServer32"))
                {
                    key.CreateSubKey("0.9.0.0").Close();
                    key.CreateSubKey(version).Close();
                }

                typeof(EVTEZO.Client.App.Updater.Program).GetMethod("RegisterIconOverlay", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { handler });

                using (var key = Registry.ClassesRoot.OpenSubKey(clsid + "\\InprocServer32"))
                {
                    Assert.Equal(new[] { version }, key.GetSubKeyNames());
                }
            }
            finally
            {
                // false ignores missing keys, and whole trees are removed, so nothing seeded
                // outlives the test.
                Registry.LocalMachine.DeleteSubKeyTree(ndp, false);
                Registry.ClassesRoot.DeleteSubKeyTree(clsid, false);
            }
        }
    }
}
