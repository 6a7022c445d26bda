using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.Service.Lib.FileHelper
{
    /// <summary>
    /// File access through kernel32 with the "\\?\" long-path form, for paths of MAX_PATH (260)
    /// characters or more. Failures throw a Win32Exception carrying the last Win32 error.
    /// </summary>
    internal static class LongFile
    {
        private const string _longPathPrefix = @"\\?\";
        private const string _longUncPrefix = @"\\?\UNC\";

        /// <summary>
        /// "C:\a\b" becomes "\\?\C:\a\b" and "\\server\share\a" becomes "\\?\UNC\server\share\a".
        /// </summary>
        public static string GetWin32LongPath(string path)
        {
            if (path.StartsWith(_longPathPrefix, StringComparison.Ordinal)) return path;
            if (path.StartsWith(@"\\", StringComparison.Ordinal)) return _longUncPrefix + path.Substring(2);
            return _longPathPrefix + path;
        }

        public static void ThrowWin32Exception()
        {
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// True for an existing file; false for a directory or a missing path, like File.Exists.
        /// </summary>
        public static bool Exists(string path)
        {
            var attributes = FileAPI.GetFileAttributes(GetWin32LongPath(path));
            return attributes != FileAPI.INVALID_FILE_ATTRIBUTES && (attributes & FileAPI.FILE_ATTRIBUTE_DIRECTORY) == 0;
        }

        public static FileAttributes GetAttributes(string path)
        {
            var attributes = FileAPI.GetFileAttributes(GetWin32LongPath(path));
            if (attributes == FileAPI.INVALID_FILE_ATTRIBUTES) ThrowWin32Exception();
            return (FileAttributes)attributes;
        }

        public static long GetFileSize(string path)
        {
            var data = GetAttributeData(path);
            return ((long)data.nFileSizeHigh << 32) | data.nFileSizeLow;
        }

        /// <summary>
        /// Returns the local last access time and last write time, in that order.
        /// </summary>
        public static DateTime[] GetLastFileTime(string path)
        {
            var data = GetAttributeData(path);
            return new[] { DateTime.FromFileTime(data.ftLastAccessTime), DateTime.FromFileTime(data.ftLastWriteTime) };
        }

        /// <summary>
        /// Sets the last write and last access time; the creation time is left as it is.
        /// </summary>
        public static void SetLastFileTime(string path, DateTime lastWriteTime, DateTime lastAccessTime)
        {
            using (var handle = FileAPI.CreateFile(GetWin32LongPath(path), FileAPI.FILE_WRITE_ATTRIBUTES,
                FileAPI.FILE_SHARE_READ | FileAPI.FILE_SHARE_WRITE | FileAPI.FILE_SHARE_DELETE, IntPtr.Zero, FileAPI.OPEN_EXISTING, 0, IntPtr.Zero))
            {
                if (handle.IsInvalid) ThrowWin32Exception();
                var accessTime = lastAccessTime.ToFileTime();
                var writeTime = lastWriteTime.ToFileTime();
                if (!FileAPI.SetFileTime(handle, IntPtr.Zero, ref accessTime, ref writeTime)) ThrowWin32Exception();
            }
        }

        public static string GetPathRoot(string path)
        {
            return Path.GetPathRoot(path);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            if (!FileAPI.CopyFile(GetWin32LongPath(sourceFileName), GetWin32LongPath(destFileName), !overwrite)) ThrowWin32Exception();
        }

        /// <summary>
        /// Creates or overwrites the file with the given bytes.
        /// </summary>
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            using (var handle = FileAPI.CreateFile(GetWin32LongPath(path), FileAPI.GENERIC_WRITE, 0, IntPtr.Zero,
                FileAPI.CREATE_ALWAYS, FileAPI.FILE_ATTRIBUTE_NORMAL, IntPtr.Zero))
            {
                if (handle.IsInvalid) ThrowWin32Exception();
                using (var fileStream = new FileStream(handle, FileAccess.Write))
                {
                    fileStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private static FileAPI.WIN32_FILE_ATTRIBUTE_DATA GetAttributeData(string path)
        {
            if (!FileAPI.GetFileAttributesEx(GetWin32LongPath(path), 0, out var data)) ThrowWin32Exception();
            return data;
        }
    }
}
