/*
 * Declares native entry points for Terminal Services session queries, user tokens, starting a
 * process under a user's token and waiting on it, and Restart Manager lists of processes using
 * registered files. It also declares the enums and structs those calls marshal. Enum values and
 * struct field orders follow the native definitions, so callers pass them straight through.
 * Buffers from the WTS calls and environment blocks stay native and are freed with WTSFreeMemory
 * and DestroyEnvironmentBlock. OpenThread handles are closed by SafeThreadHandle, while raw IntPtr
 * handles go to CloseHandle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace EVTEZO.Client.Service.Lib.Win32
{
    /// <summary>
    /// kernel32, advapi32, userenv, wtsapi32 and Restart Manager calls of the session monitor and
    /// Utils.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class Win32Methods
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Returns 0 once the handle is signaled and 0x102 on timeout. Passing uint.MaxValue waits
        /// without limit.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);

        /// <summary>
        /// While the process still runs, the exit code read is 259, so that value alone does not
        /// prove the process has exited.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool GetExitCodeProcess(IntPtr hProcess, ref uint lpExitCode);

        /// <summary>
        /// Binds the ANSI export by default, matching the LPStr name in WTS_SESSION_INFO.
        /// ppSessionInfo receives pCount entries in one native buffer, which goes back through
        /// WTSFreeMemory.
        /// </summary>
        [DllImport("wtsapi32.dll", SetLastError = true)]
        internal static extern bool WTSEnumerateSessions(IntPtr hServer, int reserved, int version, ref IntPtr ppSessionInfo, ref int pCount);

        [DllImport("wtsapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll")]
        internal static extern void WTSFreeMemory(IntPtr pMemory);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr processHandle, int desiredAccess, out SafeTokenHandleEx tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool GetTokenInformation(SafeTokenHandleEx tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);

        /// <summary>
        /// impersonationLevel and tokenType take SECURITY_IMPERSONATION_LEVEL and TOKEN_TYPE values
        /// cast to int. CreateProcessAsUser needs a TokenPrimary duplicate.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool DuplicateTokenEx(SafeTokenHandleEx hExistingToken, uint dwDesiredAccess, ref SECURITY_ATTRIBUTES lpTokenAttributes, int impersonationLevel, int tokenType, out SafeTokenHandleEx phNewToken);

        /// <summary>
        /// An environment block from CreateEnvironmentBlock is Unicode, so dwCreationFlags must
        /// then include CREATE_UNICODE_ENVIRONMENT. The hProcess and hThread handed back in
        /// PROCESS_INFORMATION are raw handles that need CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool CreateProcessAsUser(SafeTokenHandleEx hToken, string lpApplicationName, string lpCommandLine, ref SECURITY_ATTRIBUTES lpProcessAttributes, ref SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// With bInherit false the block is built for the token's user without the current process
        /// environment. It is released with DestroyEnvironmentBlock once the process has started.
        /// </summary>
        [DllImport("userenv.dll", SetLastError = true)]
        internal static extern bool CreateEnvironmentBlock(ref IntPtr lpEnvironment, SafeTokenHandleEx hToken, bool bInherit);

        [DllImport("userenv.dll", SetLastError = true)]
        internal static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);

        /// <summary>
        /// Restart Manager calls return the Win32 error code directly, 0 on success, so the int
        /// result shows failure rather than GetLastError. Each started session needs RmEndSession.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, [In] RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        /// <summary>
        /// With pnProcInfo 0 it returns ERROR_MORE_DATA and sets pnProcInfoNeeded, so a second call
        /// with an array of that length fills it. pnProcInfo then holds the count written.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);
    }

    /// <summary>
    /// Thread calls that hand back an owned handle.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// A null or -1 result gives an IsInvalid handle, so it is checked before being passed on.
        /// The handle closes when disposed or finalized.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern SafeThreadHandle OpenThread(int dwDesiredAccess, bool bInheritHandle, uint dwThreadId);

        /// <summary>
        /// Returns the suspend count before the call, or -1 on failure. A thread runs only when the
        /// count reaches zero, so a thread suspended twice needs two calls.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int ResumeThread(SafeThreadHandle hThread);
    }

    /// <summary>
    /// Owns a thread handle and closes it once when disposed.
    /// </summary>
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal class SafeThreadHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// The marshaler creates this type through the private parameterless constructor when
        /// OpenThread returns. Passing true marks the handle as owned, so ReleaseHandle runs for
        /// it.
        /// </summary>
        private SafeThreadHandle()
            : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }

    /// <summary>
    /// Members take native values by position from WTSActive = 0, so inserting or reordering one
    /// shifts every state read from WTS_SESSION_INFO.
    /// </summary>
    internal enum WTS_CONNECTSTATE_CLASS
    {
        WTSActive,
        WTSConnected,
        WTSConnectQuery,
        WTSShadow,
        WTSDisconnected,
        WTSIdle,
        WTSListen,
        WTSReset,
        WTSDown,
        WTSInit
    }

    internal enum WTS_INFO_CLASS
    {
        WTSInitialProgram,
        WTSApplicationName,
        WTSWorkingDirectory,
        WTSOEMId,
        WTSSessionId,
        WTSUserName,
        WTSWinStationName,
        WTSDomainName,
        WTSConnectState,
        WTSClientBuildNumber,
        WTSClientName,
        WTSClientDirectory,
        WTSClientProductId,
        WTSClientHardwareId,
        WTSClientAddress,
        WTSClientDisplay,
        WTSClientProtocolType
    }

    /// <summary>
    /// Sequential layout pads after SessionID on 64-bit so the pointer aligns. Entries from
    /// WTSEnumerateSessions therefore lie Marshal.SizeOf apart, not 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WTS_SESSION_INFO
    {
        public int SessionID;
        [MarshalAs(UnmanagedType.LPStr)] public string pWinStationName;
        public WTS_CONNECTSTATE_CLASS State;
    }

    /// <summary>
    /// Numbering starts at 1 and runs on, so TokenSessionId is 12 and TokenElevation is 20, as
    /// GetTokenInformation expects.
    /// </summary>
    internal enum TOKEN_INFORMATION_CLASS
    {
        TokenUser = 1,
        TokenGroups,
        TokenPrivileges,
        TokenOwner,
        TokenPrimaryGroup,
        TokenDefaultDacl,
        TokenSource,
        TokenType,
        TokenImpersonationLevel,
        TokenStatistics,
        TokenRestrictedSids,
        TokenSessionId,
        TokenGroupsAndPrivileges,
        TokenSessionReference,
        TokenSandBoxInert,
        TokenAuditPolicy,
        TokenOrigin,
        TokenElevationType,
        TokenLinkedToken,
        TokenElevation
    }

    [Flags]
    internal enum TOKEN_ACCESS : uint
    {
        TOKEN_ASSIGN_PRIMARY = 0x0001,
        TOKEN_DUPLICATE = 0x0002,
        TOKEN_IMPERSONATE = 0x0004,
        TOKEN_QUERY = 0x0008
    }

    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityAnonymous,
        SecurityIdentification,
        SecurityImpersonation,
        SecurityDelegation
    }

    internal enum TOKEN_TYPE
    {
        TokenPrimary = 1,
        TokenImpersonation
    }

    internal enum SHOW_WINDOW_CMD_ENUM
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1
    }

    [Flags]
    internal enum CREATE_PROCESS_FLAGS : uint
    {
        CREATE_NEW_CONSOLE = 0x00000010,
        CREATE_UNICODE_ENVIRONMENT = 0x00000400
    }

    /// <summary>
    /// cb must be set to Marshal.SizeOf(STARTUPINFO) before the call. wShowWindow takes effect only
    /// when dwFlags includes STARTF_USESHOWWINDOW.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct STARTUPINFO
    {
        public uint cb;
        public string lpReserved;
        public string lpDesktop;
        public string lpTitle;
        public uint dwX;
        public uint dwY;
        public uint dwXSize;
        public uint dwYSize;
        public uint dwXCountChars;
        public uint dwYCountChars;
        public uint dwFillAttribute;
        public uint dwFlags;
        public short wShowWindow;
        public short cbReserved2;
        public IntPtr lpReserved2;
        public IntPtr hStdInput;
        public IntPtr hStdOutput;
        public IntPtr hStdError;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct PROCESS_INFORMATION
    {
        public IntPtr hProcess;
        public IntPtr hThread;
        public uint dwProcessId;
        public uint dwThreadId;
    }

    internal enum RM_APP_TYPE
    {
        RmUnknownApp = 0,
        RmMainWindow = 1,
        RmOtherWindow = 2,
        RmService = 3,
        RmExplorer = 4,
        RmConsole = 5,
        RmCritical = 1000
    }

    /// <summary>
    /// With CharSet.Unicode the ByValTStr fields become inline UTF-16 arrays of 256 and 64
    /// characters, and bRestartable is marshaled as a 4-byte BOOL, matching the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RM_PROCESS_INFO
    {
        public RM_UNIQUE_PROCESS Process;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
        public RM_APP_TYPE ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;
        [MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
    }
}
