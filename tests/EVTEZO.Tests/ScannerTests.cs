/*
 * Runs the service's scanner and sign-in helpers against real machine state. Before Initialize,
 * each scanner test writes a registry switch, a fresh policy configuration and a serialized
 * sign-in token under ProgramData. Dispose removes the token file after each test. Scan tests set
 * and then reset the static EVTEZOScheduler.ScanStatus, which every test shares, so each one
 * restores what it changed in a finally block. The remaining tests check that the auth and retry
 * helpers pass on their own errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Lib;
using EVTEZO.Client.Service.Lib.DRM;
using EVTEZO.Client.Service.Lib.MSIP;
using EVTEZO.Client.Service.Lib.UsnJournal;
using Microsoft.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so the cleanup runs
    /// once per test.
    /// </summary>
    public class ScannerTests : IDisposable
    {
        /// <summary>
        /// Root of the service's data: reports, mip_data and the auth file all live under this
        /// folder.
        /// </summary>
        private static readonly string EvtezoData = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO");

        // The sign-in data written for a test is not left to the next one.
        public void Dispose() => File.Delete(Path.Combine(EvtezoData, "EVTEZO.Client.Service.Auth.dat"));

        // Labels of the stand-in's mip_labels.txt: General is the default, Confidential protects.
        private const string ConfidentialId = "3b1f4a9e-0003-4c2e-9a51-6d0e5f7a1003";

        // A scanner as the scheduler runs it, with PTA on unless told: the sign-in data the policy
        // server gave earlier is on disk, and the policy is the one the server sent.
        private static EVTEZOScanner Initialized(string labelType, string labelId = null, bool pta = true, List<IDRM> drm = null)
        {
            // Writes the PTA switch as a DWORD of 1 or 0 under HKLM, which needs administrator
            // rights; the value stays set after the test.
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\Landatix\\EVTEZO").SetValue("USEPTA", pta ? 1 : 0);
            var config = ConfigurationTests.Fresh();
            // labelType and labelId become the policy's default label. Only txt and docx files are
            // scanned, and paths under %WINDIR% are excluded.
            config.SetConfiguration(new PolicyInfo
            {
                ServerEndpoint = "https://policy.test/EVTEZO/Policy",
                PolicyUpdateInterval = 5,
                FileUpdateInterval = 10,
                AadTenantId = "tenant",
                AadClientId = "client",
                AadRedirectUri = "https://redirect.test",
                ScanCondition = "protect",
                ScanExts = new List<string> { "txt", "docx" },
                ExceptedPath = new List<string> { "%WINDIR%" },
                DefaultLabelType = labelType,
                DefaultLabelId = labelId,
                ReportRetentionPeriod = 7,
                Schedule = new ScanSchedule()
            });
            Directory.CreateDirectory(EvtezoData);
            // The token's own Serialize puts it on disk; the class's Dispose deletes the Auth.dat
            // file afterwards.
            new ClientAuthToken { UserPrincipalName = "user@corp.test", UserSid = "S-1-5-21-1-2-3-1001", ClientCredential = "secret" }.Serialize();

            var scanner = new EVTEZOScanner(Logger.Instance, config, null, drm);
            // Initialize must run before any scan call. The scanner is returned undisposed, so
            // every caller wraps it in using.
            scanner.Initialize();
            return scanner;
        }

        [Fact]
        public void InitializeLoadsTheEngineWithPta()
        {
            using (var scanner = Initialized("USERDEFAULT"))
            {
                // With USERDEFAULT and no label id, the default label read after Initialize is
                // named General.
                Assert.Equal("General", scanner.GetDefaultSensitivityLabel().Name);
            }
        }

        [Fact]
        public void InitializeWithoutPtaGivesTheDrmModulesNoUser()
        {
            // UserSid is preset so the test can see Initialize clear it when USEPTA is 0.
            var drm = new MarkanyDRM { UserSid = "S-1-5-21-1-2-3-1001" };
            using (var scanner = Initialized("USERDEFAULT", pta: false, drm: new List<IDRM> { drm }))
            {
                Assert.Equal("General", scanner.GetDefaultSensitivityLabel().Name);
                Assert.Null(drm.UserSid);
            }
        }

        [Fact]
        public void AFailedWriteOfTheLabelledFileKeepsTheOriginal()
        {
            // A GUID in "N" format is 32 hex digits with no hyphens, which gives each run its own
            // folder.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var file = Path.Combine(folder, "a.txt");
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, "report body");
            // A folder already has the name of the protected output, so it can't be written.
            Directory.CreateDirectory(Path.Combine(folder, "a.ptxt"));
            // An empty result that ScannerProcess appends one record to for each entry.
            var result = new ScanResult { ScanInfo = new ScanResultInfo(), Records = new List<ScanResultRecord>() };
            try
            {
                using (var scanner = Initialized("CUSTOM", ConfidentialId))
                {
                    // FileSize 11 matches the 11 bytes of "report body" written above.
                    var entries = new List<UsnEntry> { new UsnEntry { Name = "a.txt", FullName = file, FilePath = folder, FileSize = 11 } };
                    // ScannerProcess is private, so reflection calls it directly with the entries
                    // and result, skipping StartScan and the journal.
                    typeof(EVTEZOScanner).GetMethod("ScannerProcess", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scanner, new object[] { entries, result });
                }
            }
            finally
            {
                // Whatever running state the scan left in the shared static is cleared, so later
                // tests don't see a scan in progress.
                EVTEZOScheduler.ScanStatus.RunningState = 0;
            }

            Assert.Equal("report body", File.ReadAllText(file));
            // Result 0 is the value not counted as success, unlike 1, which counts towards
            // ResultCountSuccess.
            Assert.Equal(0, result.Records.Single().Result);
        }

        [Fact]
        public void CustomScanOffNtfsEndsWithoutAScan()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "report body");
            var start = DateTime.Now;
            try
            {
                using (var scanner = Initialized("CUSTOM", ConfidentialId))
                {
                    // StartScan takes its parameters from the static ScanStatus rather than from
                    // arguments, so they are set before the call.
                    EVTEZOScheduler.ScanStatus.ScanType = ScanType.CustomScan;
                    EVTEZOScheduler.ScanStatus.CustomScanPath = folder;
                    // The start time is also the report's file name. For example, 3 Feb 2001
                    // 04:05:06 becomes 20010203040506 under the yyyyMMddHHmmss format.
                    EVTEZOScheduler.ScanStatus.ScanStartDate = start;
                    EVTEZOScheduler.ScanStatus.RunningState = 1;
                    scanner.StartScan();
                }
            }
            finally
            {
                EVTEZOScheduler.ScanStatus.RunningState = 0;
                // Restores FastScan so the next test does not inherit a custom scan.
                EVTEZOScheduler.ScanStatus.ScanType = ScanType.FastScan;
            }

            // The report of the scan is written, with nothing found; the file was not labelled
            // (Confidential protects, so a labelled a.txt would have become a.ptxt).
            var report = BaseDataContract.Deserialize<ScanResult>(File.ReadAllText(Path.Combine(EvtezoData, "reports", start.ToString("yyyyMMddHHmmss"))));
            Assert.Equal("CustomScan", report.ScanInfo.ScanType);
            Assert.Equal(0, report.ScanInfo.FileCount);
            Assert.Empty(report.Records);
            // Only a.txt remains in the folder, with no a.ptxt beside it.
            Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        }

        [Fact]
        public void SignInThroughTheHelperThrowsWithItsMessage()
        {
            // The helper here never reaches the sign-in service; it answers a resource outside its
            // scope table with Result false, which AuthDelegateImpl throws.
            var auth = new AuthDelegateImpl("client", "tenant");
            // An unknown resource makes the helper return Result false, and AcquireToken turns
            // that into an Exception.
            var ex = Assert.Throws<Exception>(() => auth.AcquireToken("https://unknown.test", false));
            Assert.StartsWith("Not supported.", ex.Message);
            // A failed sign-in leaves no user name set.
            Assert.Null(auth.UserPrincipalName);
        }

        [Fact]
        public void AppTokenIsReadFromTheCacheFileTheSignInHelpersEncrypt()
        {
            var cacheFile = Path.Combine(EvtezoData, "mip_data", "tokenCache.dat");
            // Unix seconds. The cache entry's expires_on is 3600 seconds later, so the token is
            // valid for an hour.
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // In the interpolated part, each doubled brace writes one brace, so the final six give
            // the three closing braces of the nested objects.
            var cache = "{\"AccessToken\":{\"app\":{\"home_account_id\":\"\",\"environment\":\"login.microsoftonline.com\",\"client_id\":\"client\"," +
                "\"credential_type\":\"AccessToken\",\"realm\":\"tenant\",\"target\":\"https://aadrm.com/.default\",\"secret\":\"cached-token\"," +
                $"\"cached_at\":\"{now}\",\"expires_on\":\"{now + 3600}\",\"extended_expires_on\":\"{now + 3600}\"}}}}}}";
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            using (var dpapi = EncryptorFactory.CreateDpapi())
            {
                // The cache is written DPAPI-encrypted, the form AuthDelegateClient decrypts when
                // it reads the file.
                File.WriteAllBytes(cacheFile, dpapi.Encrypt(Encoding.UTF8.GetBytes(cache)));
            }
            try
            {
                Assert.Equal("cached-token", new AuthDelegateClient("client", "tenant", "secret").AcquireToken(null, null, "https://aadrm.com", null));
            }
            finally
            {
                // Removed even when the assert fails, so a stale token does not answer a later
                // test.
                File.Delete(cacheFile);
            }
        }

        [Fact]
        public void RetryHandlerThrowsTheDelegatesOwnTimeout()
        {
            // The delegate always throws, and the handler lets the same TimeoutException through.
            // The matching message shows it is the delegate's own exception and not one the
            // handler raised.
            var ex = Assert.Throws<TimeoutException>(() => new RetryHandler().Invoke<bool>(() => throw new TimeoutException("commit timed out")));
            Assert.Equal("commit timed out", ex.Message);
        }
    }
}
