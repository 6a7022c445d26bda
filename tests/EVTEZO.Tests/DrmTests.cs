/*
 * Exercises the DRM module on temp files. A file that starts with the protected header is
 * recognised, decrypted in place, and no longer recognised afterwards. Plain and missing files
 * make Decrypt throw a plain Exception carrying a "DRM: " code. With the native cipher library
 * moved out of the base directory, Decrypt throws DllNotFoundException.
 */
using System;
using System.IO;
using EVTEZO.Client.Service.Lib.DRM;
using Xunit;

namespace EVTEZO.Tests
{
    // MarkanyDRM as the scanner uses it: it recognises the vendor's files and decrypts them through
    // the helper EVTEZO.Client.Service.Ex beside it.
    public class DrmTests
    {
        private static string FileWith(string text)
        {
            // GetTempFileName creates an empty file under a unique name, so each call gives its
            // test its own path to fill.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void DecryptsAProtectedFileInPlace()
        {
            var drm = new MarkanyDRM();
            string file = FileWith("<DOCUMENT SAFER V1 id=7>report body");
            Assert.True(drm.IsDrmFile(file));
            // Decrypt returns true and rewrites the same path, so the header check that follows
            // fails and only the body text remains.
            Assert.True(drm.Decrypt(file));
            Assert.False(drm.IsDrmFile(file));
            Assert.Equal("report body", File.ReadAllText(file));
        }

        [Fact]
        public void PlainAndMissingFilesGiveTheHelpersError()
        {
            var drm = new MarkanyDRM();
            string file = FileWith("plain text");
            Assert.False(drm.IsDrmFile(file));
            // Failures come back as an exception rather than a false return, and Assert.Throws
            // accepts only the exact type Exception.
            Assert.Equal("DRM: DS_NOT_ENCRYPTED_FILE", Assert.Throws<Exception>(() => drm.Decrypt(file)).Message);
            Assert.Equal("DRM: DS_ERROR_FILE_NOTFOUND", Assert.Throws<Exception>(() => drm.Decrypt(file + ".missing")).Message);
        }

        [Fact]
        public void MissingVendorLibraryThrowsDllNotFound()
        {
            string library = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libDsFileCipherX.so");
            // The finally block moves the library back, so later tests in the same directory still
            // load it.
            File.Move(library, library + ".away");
            try
            {
                Assert.Throws<DllNotFoundException>(() => new MarkanyDRM().Decrypt(FileWith("<DOCUMENT SAFER V1>x")));
            }
            finally
            {
                File.Move(library + ".away", library);
            }
        }
    }
}
