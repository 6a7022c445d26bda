/*
 * Declares the Win32 entry points the updater uses to find the active session, copy a user's
 * token, build that user's environment, and start and wait on a process under that token. Every
 * entry except WTSFreeMemory sets the last Win32 error. Callers read it with
 * Marshal.GetLastWin32Error right after a false return, before any other call can overwrite it.
 */
using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.Updater.Lib
{
    /// <summary>
    /// advapi32, userenv, kernel32 and wtsapi32 calls used to start a program in the active user's
    /// session.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The opened token comes back as a SafeTokenHandle, so it is closed when that wrapper is
        /// disposed.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, out SafeTokenHandle tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool GetTokenInformation(SafeTokenHandle tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool DuplicateTokenEx(SafeTokenHandle existingToken, uint desiredAccess, ref SECURITY_ATTRIBUTES tokenAttributes, SECURITY_IMPERSONATION_LEVEL impersonationLevel, TOKEN_TYPE tokenType, out SafeTokenHandle newToken);

        /// <summary>
        /// Unicode form, matching the CREATE_UNICODE_ENVIRONMENT flag the caller passes along with
        /// a block from CreateEnvironmentBlock.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CreateProcessAsUser(SafeTokenHandle token, string applicationName, string commandLine, ref SECURITY_ATTRIBUTES processAttributes, ref SECURITY_ATTRIBUTES threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, ref PROCESS_INFORMATION processInformation);

        /// <summary>
        /// The block this allocates must be released with DestroyEnvironmentBlock, on failure paths
        /// too.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        internal static extern bool CreateEnvironmentBlock(ref IntPtr environment, SafeTokenHandle token, bool inherit);

        [DllImport("userenv.dll", SetLastError = true)]
        internal static extern bool DestroyEnvironmentBlock(IntPtr environment);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForSingleObject(IntPtr handle, uint milliseconds);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetExitCodeProcess(IntPtr process, ref uint exitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// On success, sessionInfo points to an array of count WTS_SESSION_INFO entries that the
        /// caller must free with WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        internal static extern bool WTSEnumerateSessions(IntPtr server, int reserved, int version, ref IntPtr sessionInfo, ref int count);

        /// <summary>
        /// Declared without SetLastError, as it returns nothing to check.
        /// </summary>
        [DllImport("wtsapi32.dll")]
        internal static extern void WTSFreeMemory(IntPtr memory);
    }
}
