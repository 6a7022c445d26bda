/*
 * Detects files of one DRM format by matching a text pattern in their first 50 bytes. Decrypt runs
 * a helper executable from the application directory, passing it the encrypted file path as its
 * command line. It then parses a DRMResult from the helper's standard output. Detection opens long
 * paths through a native handle, as the other DRM class does. The parameterless constructor and
 * empty Initialize let the factory create the class with no setup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using EVTEZO.Client.Service.Lib.FileHelper;
using EVTEZO.Client.Service.Lib.Win32;
using EVTEZO.Client.Common;

namespace EVTEZO.Client.Service.Lib.DRM
{
    public class MarkanyDRM : IDRM
    {
        private const int _maxPath = 260;
        /// <summary>
        /// This is a regular expression, not a literal. "V*" allows zero or more V characters and
        /// ".+" any text up to a "&gt;". Example: "&lt;DOCUMENT SAFER V2.0&gt;" matches anywhere in
        /// the decoded header.
        /// </summary>
        private const string _signature = @"<DOCUMENT SAFER V*.+>";
        /// <summary>
        /// Encrypts the file path before it goes on the helper's command line. It is created with
        /// null for both arguments.
        /// </summary>
        private readonly IEncryptor _encryptor = EncryptorFactory.CreateAes256(null, null);

        public MarkanyDRM() { }
        
        public bool Initialized { get; set; }

        public string UserSid { get; set; }

        public void Initialize() { }

        public bool Decrypt(string filePath)
        {
            try
            {
                // The helper must sit in the application's base directory. If it is absent,
                // DllNotFoundException is thrown and rethrown unchanged below.
                var decryptExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.Service.Ex.exe");
                if (File.Exists(decryptExe))
                {
                    using (var process = new Process())
                    {
                        process.StartInfo = new ProcessStartInfo
                        {
                            FileName = decryptExe,
                            Arguments = _encryptor.Encrypt(filePath),
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        };
                        // ReadToEnd blocks until the helper closes its standard output, so the
                        // whole JSON reply is present before parsing.
                        process.Start();
                        var drmResult = DRMResult.FromJson(process.StandardOutput.ReadToEnd());
                        // Example: Result 0 returns true, and Result 1 throws with the helper's
                        // Message. Any other value, such as 2, is reported like a missing helper.
                        if (drmResult.Result == 0)
                            return true;
                        else if (drmResult.Result == 1)
                            throw new Exception(drmResult.Message);
                        else
                            throw new DllNotFoundException();
                    }
                }
                else
                {
                    throw new DllNotFoundException();
                }
            }
            catch (DllNotFoundException)
            {
                // Only DllNotFoundException keeps its type. Every other failure is wrapped below.
                throw;
            }
            catch (Exception e)
            {
                // A Result 1 message "locked" surfaces as "DRM: locked". Decrypt therefore either
                // returns true or throws, never false.
                throw new Exception("DRM: " + e.Message);
            }
        }

        public bool IsDrmFile(string filePath)
        {
            var isDrm = false;
            try
            {
                var isLongFilePath = filePath.Length >= _maxPath;
                var readablePath = isLongFilePath ? LongFile.GetWin32LongPath(filePath) : filePath;
                if (!isLongFilePath)
                {
                    // In this branch readablePath equals filePath, so opening filePath reads the
                    // same file.
                    using (var fileStream =
                        File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var buffer = new byte[50];
                        buffer.Initialize();
                        fileStream.Read(buffer, 0, buffer.Length);
                        // The bytes are decoded with the system's default code page. Zero bytes
                        // left by a short read become NUL characters, which the ".+" part also
                        // matches.
                        isDrm = Regex.IsMatch(Encoding.Default.GetString(buffer), _signature);
                    }
                }
                else
                {
                    using (var safeFileHandle = FileAPI.CreateFile(
                        readablePath, //filename
                        0x120089, //desiredaccess (FILE_GENERIC_READ)
                        (uint) FileShare.ReadWrite, //sharemode
                        IntPtr.Zero, //securityattributes
                        (uint) FileMode.Open, //creationdisposition
                        0, //flagsandattributes
                        IntPtr.Zero //templatefile
                    ))
                    {
                        // A failed open throws here and is swallowed by the catch, leaving isDrm
                        // false.
                        if (safeFileHandle.IsInvalid)
                            LongFile.ThrowWin32Exception();
                        using (var fileStream = new FileStream(safeFileHandle, FileAccess.Read))
                        {
                            var buffer = new byte[50];
                            buffer.Initialize();
                            fileStream.Read(buffer, 0, buffer.Length);
                            isDrm = Regex.IsMatch(Encoding.Default.GetString(buffer), _signature);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any exception during opening or reading leaves this false.
            return isDrm;
        }
    }
}
