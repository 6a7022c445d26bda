using System.Runtime.InteropServices;

namespace EVTEZO.Client.Service.Lib.FileHelper
{
    /// <summary>
    /// Directory access through kernel32 with the "\\?\" long-path form.
    /// </summary>
    internal static class LongDirectory
    {
        public static bool Exists(string path)
        {
            var attributes = FileAPI.GetFileAttributes(LongFile.GetWin32LongPath(path));
            return attributes != FileAPI.INVALID_FILE_ATTRIBUTES && (attributes & FileAPI.FILE_ATTRIBUTE_DIRECTORY) != 0;
        }

        /// <summary>
        /// Creates the directory and any missing parents, like Directory.CreateDirectory.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            if (Exists(path)) return;
            var parent = LongFile.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(parent)) CreateDirectory(parent);
            if (!FileAPI.CreateDirectory(LongFile.GetWin32LongPath(path), System.IntPtr.Zero)
                && Marshal.GetLastWin32Error() != FileAPI.ERROR_ALREADY_EXISTS)
            {
                LongFile.ThrowWin32Exception();
            }
        }
    }
}
