// Stand-in for the Microsoft information-protection SDK's managed assembly
// (Microsoft.InformationProtection.dll from the NuGet package Microsoft.InformationProtection.File),
// which NuGet does not serve here. It holds only the types and members the scanner
// (the service library's MSIP) calls, and works on its own plain format, with no network and no cloud service:
// an engine's sensitivity labels come from mip_labels.txt beside this assembly, a file handler
// starts with no label, holds the label SetLabel gives it, and commits the file's own bytes
// unchanged (no label is written into the file and nothing is encrypted).
using System.IO;
using System.Threading.Tasks;
using Microsoft.InformationProtection.File;

namespace Microsoft.InformationProtection
{
    public enum MipComponent
    {
        Policy,
        Protection,
        File
    }

    public enum LogLevel
    {
        Trace,
        Info,
        Warning,
        Error
    }

    public enum CacheStorageType
    {
        InMemory,
        OnDisk,
        OnDiskEncrypted
    }

    public enum Cloud
    {
        Unknown,
        Custom,
        Test,
        Commercial
    }

    public class ApplicationInfo
    {
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
    }

    public class MipConfiguration
    {
        internal string Location { get; }

        public MipConfiguration(ApplicationInfo applicationInfo, string location, LogLevel logLevel, bool isOfflineOnly)
        {
            Location = location;
        }
    }

    public class MipContext : System.IDisposable
    {
        internal MipContext(MipConfiguration configuration)
        {
            // The SDK keeps its state and logs under the configured location.
            Directory.CreateDirectory(configuration.Location);
        }

        public void Dispose()
        {
        }
    }

    public static class MIP
    {
        /// <summary>
        /// The SDK loads its native libraries for the component here; the stand-in has none.
        /// </summary>
        public static void Initialize(MipComponent component, string path = null)
        {
        }

        public static MipContext CreateMipContext(MipConfiguration configuration)
        {
            return new MipContext(configuration);
        }

        public static Task<IFileProfile> LoadFileProfileAsync(FileProfileSettings settings)
        {
            return Task.FromResult<IFileProfile>(new FileProfile(settings));
        }
    }
}
