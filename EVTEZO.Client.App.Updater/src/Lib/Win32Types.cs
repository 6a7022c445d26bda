/*
 * Managed layouts of the Win32 enums and structs passed to the updater's token, session and
 * process calls. Only the enum members the code uses are declared, with their Win32 values. The
 * structs use sequential layout so their fields line up with the native ones.
 */
using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.Updater.Lib
{
    internal enum TOKEN_INFORMATION_CLASS
    {
        /// <summary>
        /// TokenLinkedToken gets the elevated partner of a filtered user token; TokenElevation
        /// fills a TOKEN_ELEVATION.
        /// </summary>
        TokenLinkedToken = 19,
        TokenElevation = 20
    }

    internal enum SECURITY_IMPERSONATION_LEVEL
    {
        SecurityIdentification = 1
    }

    internal enum TOKEN_TYPE
    {
        TokenPrimary = 1
    }

    internal enum WTS_CONNECTSTATE_CLASS
    {
        /// <summary>
        /// Only the active state is named, because the session search looks for this one value and
        /// skips every other state.
        /// </summary>
        WTSActive = 0
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SECURITY_ATTRIBUTES
    {
        public uint nLength;
        public IntPtr lpSecurityDescriptor;
        public bool bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct STARTUPINFO
    {
        public uint cb;
        /// <summary>
        /// These string fields marshal as Unicode pointers because of the struct's CharSet, as
        /// CreateProcessAsUser's wide form expects.
        /// </summary>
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
        public int dwProcessId;
        public int dwThreadId;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct WTS_SESSION_INFO
    {
        public int SessionID;
        /// <summary>
        /// Marshalled as an ANSI string pointer, unlike the Unicode strings in STARTUPINFO.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string pWinStationName;
        public WTS_CONNECTSTATE_CLASS State;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct TOKEN_ELEVATION
    {
        /// <summary>
        /// Nonzero means the token is elevated.
        /// </summary>
        public int TokenIsElevated;
    }
}
