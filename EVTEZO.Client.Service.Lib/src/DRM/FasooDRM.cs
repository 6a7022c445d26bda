/*
 * Tells whether a file carries one DRM format by reading its first 64 bytes and comparing them
 * with a fixed byte signature. Paths shorter than 260 characters are opened with File.Open. Longer
 * paths are converted by LongFile and opened through a native CreateFile handle wrapped in a
 * FileStream. Initialize is a separate step that sets the HTTP binding's receive limit and loads
 * the client token. Any failure during detection is swallowed, and the file is reported as not
 * protected.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Linq;
using EVTEZO.Client.Service.Lib.FileHelper;
using EVTEZO.Client.Service.Lib.MSIP;
using EVTEZO.Client.Service.Lib.Win32;

namespace EVTEZO.Client.Service.Lib.DRM
{
    /// <summary>
    ///     [Deprecated] Not in use
    /// </summary>
    internal class FasooDRM : IDRM
    {
        /// <summary>
        /// Paths at or above this length take the long-path branch. The value equals the classic
        /// Windows MAX_PATH.
        /// </summary>
        private const int _maxPath = 260;

        private ClientAuthToken _clientAuthToken;

        /// <summary>
        /// SequenceEqual compares this array, element by element and by length, with the buffer
        /// read from the file.
        /// </summary>
        private byte[] _signature = new byte[]
        {
            0x9B, 0x20, 0x44, 0x52, 0x4D, 0x4F, 0x4E, 0x45, 0x20, 0x20, 0x54, 0x68, 0x69, 0x73, 0x20, 0x44,
            0x6F, 0x63, 0x75, 0x6D, 0x65, 0x6E, 0x74, 0x20, 0x69, 0x73, 0x20, 0x65, 0x6E, 0x63, 0x72,
            0x79, 0x70, 0x74, 0x65, 0x64, 0x20, 0x61, 0x6E, 0x64, 0x20, 0x70, 0x72, 0x6F, 0x74, 0x65,
            0x63, 0x74, 0x65, 0x64, 0x20, 0x62, 0x79, 0x20, 0x46, 0x61, 0x73, 0x6F, 0x6F, 0x20, 0x44,
            0x52, 0x4D, 0x20
        };

        private readonly BasicHttpBinding _binding = new BasicHttpBinding();

        private readonly EndpointAddress _endpoint =
            new EndpointAddress("http://203.0.113.10:9988/DocumentConvertService.asmx");

        public FasooDRM(UserInfoUpdater userInfoUpdater)
        {
            UserInfoUpdater = userInfoUpdater;
        }

        public bool Initialized { get; set; }

        public string UserSid { get; set; }

        public UserInfoUpdater UserInfoUpdater { get; }

        public void Initialize()
        {
            // When the service calls an operation with a returned data size that exceeds this upper bound, the connection is aborted and a CommunicationException is thrown on the service.
            _binding.MaxReceivedMessageSize = int.MaxValue;
            // _clientAuthToken stays null until Initialize runs.
            _clientAuthToken = ClientAuthToken.Deserialize();
        }

        public bool Decrypt(string filePath)
        {
            return false;
        }

        public bool IsDrmFile(string filePath)
        {
            var isDrm = false;
            try
            {
                // Example: a 259-character path is read directly with File.Open. A 260-character
                // path is first rewritten by GetWin32LongPath and then opened through CreateFile.
                var isLongFilePath = filePath.Length >= _maxPath;
                var readablePath = isLongFilePath ? LongFile.GetWin32LongPath(filePath) : filePath;
                if (!isLongFilePath)
                {
                    using (var fileStream =
                        File.Open(readablePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        var buffer = new byte[64];
                        buffer.Initialize();
                        // A single Read may return fewer bytes than requested. For a short file,
                        // the rest of the buffer stays zero, and those zeros take part in the
                        // comparison.
                        fileStream.Read(buffer, 0, buffer.Length);
                        isDrm = _signature.SequenceEqual(buffer);
                    }
                }
                else
                {
                    // FileShare.ReadWrite and FileMode.Open are passed as their numeric values,
                    // both 3, which equal the Win32 read-and-write share flags and OPEN_EXISTING.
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
                        // CreateFile reports failure with an invalid handle rather than an
                        // exception. It is turned into one here, and the catch below then leaves
                        // isDrm false.
                        if (safeFileHandle.IsInvalid)
                            LongFile.ThrowWin32Exception();
                        // Wrapping the native handle lets the same read and comparison run as in
                        // the short-path branch.
                        using (var fileStream = new FileStream(safeFileHandle, FileAccess.Read))
                        {
                            var buffer = new byte[64];
                            buffer.Initialize();
                            fileStream.Read(buffer, 0, buffer.Length);
                            isDrm = _signature.SequenceEqual(buffer);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // A missing, locked or unreadable file reaches this line with isDrm still false, so
            // errors read as "not a DRM file".
            return isDrm;
        }
    }
}
