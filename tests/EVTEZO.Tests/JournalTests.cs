using System.Linq;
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
    }
}
