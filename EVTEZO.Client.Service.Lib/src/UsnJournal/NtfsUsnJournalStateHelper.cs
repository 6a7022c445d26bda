using EVTEZO.Client.Service.Lib.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EVTEZO.Client.Service.Lib.UsnJournal
{
    /// <summary>
    /// What the scanner keeps between scans.
    /// </summary>
    [Serializable]
    internal class NtfsUsnJournalState
    {
        /// <summary>Journal position after the last saved scan, keyed by volume serial number.</summary>
        public Dictionary<string, USN_JOURNAL_DATA_V0> Items { get; set; } = new Dictionary<string, USN_JOURNAL_DATA_V0>();

        /// <summary>Files that failed with an I/O error, retried by the next fast or full scan.</summary>
        public List<UsnEntry> IOExceptedFiles { get; set; } = new List<UsnEntry>();
    }

    /// <summary>
    /// Loads and saves the journal state in a file under ProgramData.
    /// </summary>
    internal class NtfsUsnJournalStateHelper
    {
        private static readonly string _filePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\EVTEZO.Client.Service.Journal.dat");

        public NtfsUsnJournalState JournalState { get; private set; } = new NtfsUsnJournalState();

        /// <summary>
        /// A missing or unreadable file gives an empty state, so the next scan enumerates whole
        /// volumes.
        /// </summary>
        public void Load()
        {
            JournalState = new NtfsUsnJournalState();
            if (!File.Exists(_filePath)) return;
            try
            {
                using (var stream = File.OpenRead(_filePath))
                {
                    JournalState = (NtfsUsnJournalState)new BinaryFormatter().Deserialize(stream);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            using (var stream = File.Create(_filePath))
            {
                new BinaryFormatter().Serialize(stream, JournalState);
            }
        }

        /// <summary>
        /// Drops the saved state; instances keep what they hold in memory.
        /// </summary>
        public static void Reset()
        {
            if (File.Exists(_filePath)) File.Delete(_filePath);
        }
    }
}
