using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using EVTEZO.Client.Service.Lib.UsnJournal;
using EVTEZO.Client.Service.Lib.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    public class JournalTests
    {
        // As the scanner keeps it: one scan loads, records the volume's journal position and a
        // file that failed with an I/O error, and saves; the next scan loads both back, until a
        // reset leaves it nothing, so it enumerates the whole volume again.
        [Fact]
        public void StateIsKeptBetweenScansUntilReset()
        {
            NtfsUsnJournalStateHelper.Reset();
            var scan = new NtfsUsnJournalStateHelper();
            scan.Load();
            Assert.Empty(scan.JournalState.Items);
            scan.JournalState.Items.Add("3735928559", new USN_JOURNAL_DATA_V0 { UsnJournalID = 7, FirstUsn = 1024, NextUsn = 4096 });
            scan.JournalState.IOExceptedFiles.Add(new UsnEntry { Name = "a.docx", FullName = @"C:\data\a.docx", FileSize = 10 });
            scan.Save();

            var next = new NtfsUsnJournalStateHelper();
            next.Load();
            var position = next.JournalState.Items["3735928559"];
            Assert.Equal(7UL, position.UsnJournalID);
            Assert.Equal(4096, position.NextUsn);
            var retry = next.JournalState.IOExceptedFiles.Single();
            Assert.Equal(@"C:\data\a.docx", retry.FullName);
            Assert.Equal(10, retry.FileSize);

            NtfsUsnJournalStateHelper.Reset();
            next.Load();
            Assert.Empty(next.JournalState.Items);
            Assert.Empty(next.JournalState.IOExceptedFiles);
        }

        // A USN_RECORD_V2 as the journal returns it, with the old name the reader sets afterwards.
        private static UsnEntry Record(uint reason, uint attributes)
        {
            var name = Encoding.Unicode.GetBytes("a.docx");
            var record = Marshal.AllocHGlobal(60 + name.Length);
            try
            {
                Marshal.Copy(new byte[60], 0, record, 60);
                Marshal.WriteInt32(record, 0, 60 + name.Length);
                Marshal.WriteInt32(record, 40, (int)reason);
                Marshal.WriteInt32(record, 52, (int)attributes);
                Marshal.WriteInt16(record, 56, (short)name.Length);
                Marshal.WriteInt16(record, 58, 60);
                Marshal.Copy(name, 0, record + 60, name.Length);
                return new UsnEntry(record) { OldName = "old.docx" };
            }
            finally
            {
                Marshal.FreeHGlobal(record);
            }
        }

        [Fact]
        public void OldNameIsKeptForRenameRecordsOnly()
        {
            var renamed = Record(Usn.USN_REASON_RENAME_OLD_NAME, 0x20);
            Assert.Equal("a.docx", renamed.Name);
            Assert.Equal("old.docx", renamed.OldName);
            // An offline file (attribute 0x1000) that was only written to has no old name.
            Assert.Null(Record(Usn.USN_REASON_DATA_OVERWRITE, 0x1000).OldName);
        }
    }
}
