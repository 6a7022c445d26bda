/*
 * Declares managed mirrors of Win32 structures and flags for native calls: NTFS change-journal
 * read and query records, journal delete flags, a Restart Manager process identity, security
 * attributes and a token elevation result. Every type is plain data with no behaviour, so field
 * order and width must match the native layout exactly.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace EVTEZO.Client.Service.Lib.Win32
{
    /// <summary>
    /// Field order is the native order; with 8+4+4+8+8+8 bytes the fields pack without padding into
    /// 40 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct READ_USN_JOURNAL_DATA_V0
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 StartUsn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        public System.UInt32 ReasonMask;

        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        public System.UInt32 ReturnOnlyOnClose;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 Timeout;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 BytesToWaitFor;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 UsnJournalId;

    };


    /// <summary>
    /// Default struct layout is already sequential; the start time tells apart two processes that
    /// reuse the same id.
    /// </summary>
    internal struct RM_UNIQUE_PROCESS
    {
        public int dwProcessId;
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;   
    }


    [System.Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct USN_JOURNAL_DATA_V0
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 UsnJournalID;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
        public Int64 FirstUsn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
        public Int64 NextUsn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
        public Int64 LowestValidUsn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I8)]
        public Int64 MaxUsn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 MaximumSize;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
        public System.UInt64 AllocationDelta;
    }

    /// <summary>
    /// Values are bits and can be combined, e.g. 1 | 2 = 3 requests both.
    /// </summary>
    internal enum USN_JOURNAL_DELETE_FLAG : int
    {
        USN_DELETE_FLAG_DELETE = 0x00000001,
        USN_DELETE_FLAG_NOTIFY = 0x00000002,
    }

    internal struct SECURITY_ATTRIBUTES
    {
        /// <summary>
        /// Win32 expects this set to the struct's marshalled size before the call.
        /// </summary>
        public uint nLength;
        public IntPtr lpSecurityDescriptor;
        /// <summary>
        /// A bool field marshals as a 4-byte Win32 BOOL by default.
        /// </summary>
        public bool bInheritHandle;
    }

    internal struct TOKEN_ELEVATION
    {
        /// <summary>
        /// Nonzero means the token is elevated.
        /// </summary>
        public Int32 TokenIsElevated;
    }
}
