using System;
using System.Diagnostics;
using System.IO;
using EVTEZO.Client.Common;
using Xunit;

namespace EVTEZO.Tests
{
    public class DrmHelperTests
    {
        // Runs the helper the way MarkanyDRM does: from the program folder, the path AES-encrypted.
        private static string RunHelper(string argument)
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Service.Ex.exe"), argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        [Fact]
        public void DecryptsAProtectedFileInPlace()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<DOCUMENT SAFER V1 id=7>report body");
            Assert.Equal("{\"Message\":\"\",\"Result\":0}", RunHelper(EncryptorFactory.CreateAes256().Encrypt(file)));
            Assert.Equal("report body", File.ReadAllText(file));
        }

        [Fact]
        public void ReportsPlainMissingAndBadArguments()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "plain text");
            Assert.Equal("{\"Message\":\"DS_NOT_ENCRYPTED_FILE\",\"Result\":1}", RunHelper(EncryptorFactory.CreateAes256().Encrypt(file)));
            Assert.Equal("{\"Message\":\"DS_ERROR_FILE_NOTFOUND\",\"Result\":1}", RunHelper(EncryptorFactory.CreateAes256().Encrypt(file + ".missing")));
            Assert.Equal("{\"Message\":\"Invalid arguments\",\"Result\":1}", RunHelper("not-encrypted"));
        }
    }
}
