/*
 * Tests the client's common library. Configuration saves a policy to a file that doesn't hold it
 * as plain text and reads it back, raises ConfigChanged only for settings that changed, and
 * normalizes update intervals. Logger writes to the ProgramData log folder, the AES and DPAPI
 * encryptors and JSON data contracts round-trip, and the registry extensions store typed values.
 * Test parallelization is turned off for the assembly, because these tests share the process-wide
 * Configuration instance, files under ProgramData and registry keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Extensions;
using EVTEZO.Client.Common.Interface.DataContracts;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVTEZO.Tests
{
    public class ConfigurationTests
    {
        private const string BaseKey = "SOFTWARE\\Landatix\\EVTEZO";

        private static readonly string ConfigFile = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\EVTEZO.Client.Service.dat");

        // The process keeps one Configuration; dropping it makes the next GetInstance read the
        // registry and policy file again, as a new process would.
        internal static Configuration Fresh(bool keepFile = false)
        {
            // Clears the private static _instance field by name; if that field is renamed,
            // GetField returns null and every configuration test fails.
            typeof(Configuration).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Only the policy file is removed; registry values written by earlier tests stay.
            if (!keepFile && File.Exists(ConfigFile)) File.Delete(ConfigFile);
            return Configuration.GetInstance();
        }

        /// <summary>
        /// The intervals are in minutes. Every call builds equal values, so two results compare as
        /// the same policy.
        /// </summary>
        private static PolicyInfo Policy(string labelType = "None", string labelId = null) => new PolicyInfo
        {
            ServerEndpoint = "https://policy.test/EVTEZO/Policy",
            PolicyUpdateInterval = 5,
            FileUpdateInterval = 10,
            AadTenantId = "tenant",
            AadClientId = "client",
            AadRedirectUri = "https://redirect.test",
            ScanExts = new List<string> { ".docx" },
            ExceptedPath = new List<string> { "C:\\Skip" },
            ExportUrl = "https://export.test/",
            DefaultLabelType = labelType,
            DefaultLabelId = labelId,
            ReportRetentionPeriod = 3,
            UseApproval = true,
            Schedule = new ScanSchedule { Cycle = "day", RepeatDays = 2, StartDateTime = new DateTime(2026, 1, 2, 3, 4, 5) }
        };

        [Fact]
        public void SavedPolicyIsReadBackByTheNextInstance()
        {
            Fresh().SetConfiguration(Policy("CUSTOM", "label-1"));
            Assert.True(File.Exists(ConfigFile));
            // The endpoint text must not appear in the saved bytes.
            Assert.DoesNotContain("policy.test", Encoding.Default.GetString(File.ReadAllBytes(ConfigFile)));

            var config = Fresh(keepFile: true);
            // On reading back, "/PolicyUpdateServer.svc" is appended to the endpoint, and minutes
            // become milliseconds: 5 gives 300000.
            Assert.Equal("https://policy.test/EVTEZO/Policy/PolicyUpdateServer.svc", config.ServerEndpoint);
            Assert.Equal(5 * 60000, config.PolicyUpdateInterval);
            Assert.Equal(10 * 60000, config.FileUpdateInterval);
            Assert.Equal("CUSTOM", config.DefaultLabelType);
            Assert.Equal("label-1", config.DefaultLabelId);
            Assert.Equal(new List<string> { ".docx" }, config.ScanExts);
            // ScanSchedule compares by value, so a separately built equal schedule matches.
            Assert.Equal(Policy().Schedule, config.ScanSchedule);
            Assert.True(config.UseApproval);
            Assert.Equal(3, config.ReportRetentionPeriod);
        }

        [Fact]
        public void UnreadablePolicyFileLeavesTheDefaults()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // Three bytes that can't be read as a policy must not stop GetInstance; the defaults
            // stay in place.
            File.WriteAllBytes(ConfigFile, new byte[] { 1, 2, 3 });
            var config = Fresh(keepFile: true);
            Assert.Equal("None", config.DefaultLabelType);
            Assert.Equal("protect", config.ScanCondition);
        }

        [Fact]
        public void SetConfigurationNotifiesOnlyRealChanges()
        {
            var config = Fresh();
            config.SetConfiguration(Policy());
            var changes = new List<ChangedProperty>();
            // The handler is attached after the first save, so only the second and third calls are
            // recorded.
            config.ConfigChanged = p => changes.Add(p);

            config.SetConfiguration(Policy());
            Assert.Empty(changes);

            var policy = Policy();
            policy.PolicyUpdateInterval = 7;
            policy.ServerEndpoint = "https://other.test";
            config.SetConfiguration(policy);
            // List equality also checks order: the endpoint change is announced before the
            // interval change.
            Assert.Equal(new List<ChangedProperty> { ChangedProperty.ServerEndpoint, ChangedProperty.PolicyUpdateInterval }, changes);
        }

        [Fact]
        public void LabelChangesResetTheJournalState()
        {
            var config = Fresh();
            config.SetConfiguration(Policy("CUSTOM", "a"));
            var changes = new List<ChangedProperty>();
            config.ConfigChanged = p => changes.Add(p);

            config.SetConfiguration(Policy("CUSTOM", "b"));
            // Changing only the label id gives a single ResetJournalState. Changing only the label
            // type, below, does the same.
            Assert.Equal(new List<ChangedProperty> { ChangedProperty.ResetJournalState }, changes);

            changes.Clear();
            config.SetConfiguration(Policy("None", "b"));
            Assert.Equal(new List<ChangedProperty> { ChangedProperty.ResetJournalState }, changes);

            // Without serialize (the start-up read) no reset is announced.
            changes.Clear();
            config.SetConfiguration(Policy("CUSTOM", "c"), serialize: false);
            Assert.Empty(changes);
        }

        /// <summary>
        /// Stored values count as minutes. Per these cases, 5 gives 300000, while 0, 60000 and
        /// 3600000 all fall back to one minute (60000).
        /// </summary>
        [Theory]
        [InlineData(5, 5 * 60000)]
        [InlineData(0, 60000)]
        [InlineData(60000, 60000)]
        [InlineData(60 * 60000, 60000)]
        public void UpdateIntervalsCountInMinutesAndFallBackToOne(int stored, int expected)
        {
            var config = Fresh();
            config.PolicyUpdateInterval = stored;
            config.FileUpdateInterval = stored;
            Assert.Equal(expected, config.PolicyUpdateInterval);
            Assert.Equal(expected, config.FileUpdateInterval);
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void FatalMessagesReachTheLogFile()
        {
            string marker = "fatal " + Guid.NewGuid();
            // The Guid makes the marker unique, so lines from earlier runs can't satisfy the
            // check. Any file in the log folder may hold it.
            Logger.Instance.Fatal(marker);
            string logs = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\logs");
            Assert.Contains(Directory.GetFiles(logs), file => File.ReadAllText(file).Contains(marker));
        }
    }

    public class EncryptorTests
    {
        [Fact]
        public void Aes256RoundTripsTextAndBytes()
        {
            using (var aes = EncryptorFactory.CreateAes256())
            {
                // Non-ASCII characters and a byte above 127 check that text and binary data
                // survive encoding.
                var cipher = aes.Encrypt("C:\\Docs\\한글 file.docx");
                Assert.NotEqual("C:\\Docs\\한글 file.docx", cipher);
                Assert.Equal("C:\\Docs\\한글 file.docx", aes.Decrypt(cipher));
                Assert.Equal(new byte[] { 0, 1, 2, 250 }, aes.Decrypt(aes.Encrypt(new byte[] { 0, 1, 2, 250 })));
            }
        }

        [Fact]
        public void DpapiRoundTripsWithItsEntropy()
        {
            var entropy = new byte[] { 9, 8, 7 };
            // The same instance, with the same entropy, encrypts and decrypts.
            using (var dpapi = EncryptorFactory.CreateDpapi(entropy))
            {
                var cipher = dpapi.Encrypt("secret token");
                Assert.NotEqual("secret token", cipher);
                Assert.Equal("secret token", dpapi.Decrypt(cipher));
                Assert.Equal(new byte[] { 4, 5 }, dpapi.Decrypt(dpapi.Encrypt(new byte[] { 4, 5 })));
            }
        }
    }

    public class DataContractTests
    {
        [Fact]
        public void JsonRoundTripKeepsDerivedMembers()
        {
            var policy = new PolicyInfo { ServerEndpoint = "https://x.test", ScanExts = new List<string> { ".pdf" }, Schedule = new ScanSchedule { RepeatTimes = 5, StartDateTime = new DateTime(2026, 1, 2, 3, 4, 5) } };
            string json = policy.Serialize();
            // The serializer writes forward slashes escaped as \/.
            Assert.Contains("https:\\/\\/x.test", json);
            var back = BaseDataContract.Deserialize<PolicyInfo>(json);
            Assert.Equal("https://x.test", back.ServerEndpoint);
            Assert.Equal(new List<string> { ".pdf" }, back.ScanExts);
            Assert.Equal(policy.Schedule, back.Schedule);
            // The byte form deserializes to the same policy as the string form.
            Assert.Equal("https://x.test", BaseDataContract.Deserialize<PolicyInfo>(policy.SerializeToBytes()).ServerEndpoint);
        }

        [Fact]
        public void MalformedJsonThrows()
        {
            // ThrowsAny accepts any exception type.
            Assert.ThrowsAny<Exception>(() => BaseDataContract.Deserialize<PolicyInfo>("{not json"));
        }

        [Fact]
        public void ScanScheduleEqualityComparesEveryField()
        {
            // Two default schedules are equal with equal hash codes. Changing one field breaks
            // equality, and null is handled on either side of == without throwing.
            var a = new ScanSchedule();
            var b = new ScanSchedule();
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            b.RepeatTimesType = "hours";
            Assert.True(a != b);
            Assert.False(a.Equals(null));
            Assert.False(null == a);
            Assert.True((ScanSchedule)null == null);
        }
    }

    public class RegistryExtensionTests
    {
        private const string Path = "SOFTWARE\\EVTEZO.Tests";

        [Fact]
        public void ValuesRoundTripAndMissingOnesGiveTheDefault()
        {
            // The false argument keeps deletion from throwing when the key is absent, so each run
            // starts with no values and a missing value gives the default, 7.
            Registry.CurrentUser.DeleteSubKeyTree(Path, false);
            Assert.Equal(7, Registry.CurrentUser.GetValue<int>(Path, "Number", 7));

            Registry.CurrentUser.SetValue<int>(Path, "Number", 42);
            Registry.CurrentUser.SetValue<string>(Path, "Text", "hello");
            Assert.Equal(42, Registry.CurrentUser.GetValue<int>(Path, "Number", 0));
            Assert.Equal("hello", Registry.CurrentUser.GetValue<string>(Path, "Text", ""));
            using (var key = Registry.CurrentUser.OpenSubKey(Path))
                Assert.Equal(RegistryValueKind.DWord, key.GetValueKind("Number"));

            RegistryKeyExtensions.DeleteValue(Registry.CurrentUser, Path, "Number");
            // Deleting a value that is already gone must not throw.
            RegistryKeyExtensions.DeleteValue(Registry.CurrentUser, Path, "Number");
            Assert.Equal(1, Registry.CurrentUser.GetValue<int>(Path, "Number", 1));
        }

        [Fact]
        public void UnsupportedTypesAndMismatchedKindsThrow()
        {
            // Assert.Throws needs the exact type, so an unsupported type like bool must raise
            // plain Exception, not a subclass.
            Assert.Throws<Exception>(() => Registry.CurrentUser.SetValue<bool>(Path, "Flag", true));
            Registry.CurrentUser.SetValue<string>(Path, "Text", "x");
            // Reading a string value as int throws instead of returning the default.
            Assert.Throws<InvalidCastException>(() => Registry.CurrentUser.GetValue<int>(Path, "Text", 0));
        }

        [Fact]
        public void BytesAndFractionsAreStored()
        {
            Registry.CurrentUser.SetValue<byte>(Path, "Byte", 200);
            using (var key = Registry.CurrentUser.OpenSubKey(Path))
                Assert.Equal(new byte[] { 200 }, key.GetValue("Byte"));

            Registry.CurrentUser.SetValue<double>(Path, "Ratio", 0.25);
            // A double must read back exactly.
            Assert.Equal(0.25, Registry.CurrentUser.GetValue<double>(Path, "Ratio", 0));
        }
    }
}

namespace EVTEZO.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void StartsTheProgramItIsGiven()
        {
            // The script and the file it writes get a unique temporary name. The test relies on
            // /bin/sh and chmod, so it needs a Unix-like system.
            string marker = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid() + ".out");
            string script = marker + ".sh";
            File.WriteAllText(script, "#!/bin/sh\necho started > '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();

            // The launcher's entry point gets the script path as its only argument, wrapped in an
            // object array for Invoke.
            typeof(EVTEZO.Client.App.Launcher.Program).Assembly.EntryPoint.Invoke(null, new object[] { new[] { script } });

            // Polls up to 50 times at 100 ms, about five seconds, because the started program may
            // finish after the launcher returns.
            for (int i = 0; i < 50 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }
    }
}
