/*
 * Interop declarations used by the service: constant groups for file system control codes, Restart
 * Manager reboot reasons, STARTUPINFO flags and USN change reasons. It also holds a safe handle
 * that closes Windows token handles and a structure for WM_COPYDATA data. The constants are passed
 * and compared as plain integers.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace EVTEZO.Client.Service.Lib.Win32
{
    /// <summary>
    /// Precomputed file system control codes for USN journal operations, together with the device,
    /// method and access parts they are built from.
    /// </summary>
    internal class IOCTL_CODE
    {
        public const uint FILE_DEVICE_FILE_SYSTEM = 0x00000009;
        public const uint METHOD_NEITHER = 3;
        public const uint METHOD_BUFFERED = 0;
        public const uint FILE_ANY_ACCESS = 0;

        public const uint FSCTL_ENUM_USN_DATA = 0x000900b3;
        public const uint FSCTL_READ_USN_JOURNAL = 0x000900bb;
        public const uint FSCTL_CREATE_USN_JOURNAL = 0x000900e7;
        public const uint FSCTL_QUERY_USN_JOURNAL = 0x000900f4;
        public const uint FSCTL_DELETE_USN_JOURNAL = 0x000900f8;
    }

    /// <summary>
    /// Bit flags that RmGetList reports; FindLockers passes RmRebootReasonNone as the starting
    /// value.
    /// </summary>
    internal class RM_REBOOT_REASON
    {
        public const uint RmRebootReasonNone = 0;
        public const uint RmRebootReasonPermissionDenied = 1;
        public const uint RmRebootReasonSessionMismatch = 2;
        public const uint RmRebootReasonCriticalProcess = 4;
        public const uint RmRebootReasonCriticalService = 8;
        public const uint RmRebootReasonDetectedSelf = 16;
    }

    /// <summary>
    /// Bits for the STARTUPINFO dwFlags field; StartProcess combines USE_SHOW_WINDOW and
    /// USE_STD_HANDLES.
    /// </summary>
    internal class STARTUP_FLAG
    {
        public const int FORCE_ON_FEEDBACK = 0x00000040;
        public const int FORCE_OFF_FEEDBACK = 0x00000080;
        public const int PREVENT_PINNING = 0x00002000;
        public const int RUN_FULLSCREEN = 0x00000020;
        public const int TITLE_IS_APPID = 0x00001000;
        public const int TITLE_IS_LINKNAME = 0x00000800;
        public const int UNTRUSTED_SOURCE = 0x00008000;
        public const int USE_COUNT_CHARS = 0x00000008;
        public const int USE_FILL_ATTRIBUTE = 0x00000010;
        public const int USE_HOTKEY = 0x00000200;
        public const int USE_POSITION = 0x00000004;
        public const int USE_SHOW_WINDOW = 0x00000001;
        public const int USE_SIZE = 0x00000002;
        public const int USE_STD_HANDLES = 0x00000100;
    }

    /// <summary>
    /// Change reason bits for USN records; a single record's reason field can hold several of them
    /// at once.
    /// </summary>
    internal class USN_REASON
    {
        public const uint DATA_OVERWRITE = 0x00000001;
        public const uint DATA_EXTEND = 0x00000002;
        public const uint DATA_TRUNCATION = 0x00000004;
        public const uint NAMED_DATA_OVERWRITE = 0x00000010;
        public const uint NAMED_DATA_EXTEND = 0x00000020;
        public const uint NAMED_DATA_TRUNCATION = 0x00000040;
        public const uint FILE_CREATE = 0x00000100;
        public const uint FILE_DELETE = 0x00000200;
        public const uint EA_CHANGE = 0x00000400;
        public const uint SECURITY_CHANGE = 0x00000800;
        public const uint RENAME_OLD_NAME = 0x00001000;
        public const uint RENAME_NEW_NAME = 0x00002000;
        public const uint INDEXABLE_CHANGE = 0x00004000;
        public const uint BASIC_INFO_CHANGE = 0x00008000;
        public const uint HARD_LINK_CHANGE = 0x00010000;
        public const uint COMPRESSION_CHANGE = 0x00020000;
        public const uint ENCRYPTION_CHANGE = 0x00040000;
        public const uint OBJECT_ID_CHANGE = 0x00080000;
        public const uint REPARSE_POINT_CHANGE = 0x00100000;
        public const uint STREAM_CHANGE = 0x00200000;
        public const uint CLOSE = 0x80000000;
        /// <summary>
        /// Union of the reasons above, leaving out DATA_TRUNCATION and NAMED_DATA_EXTEND.
        /// </summary>
        public const uint SCANNER_MASK = DATA_OVERWRITE | DATA_EXTEND | NAMED_DATA_OVERWRITE | NAMED_DATA_TRUNCATION | FILE_CREATE | FILE_DELETE | EA_CHANGE | SECURITY_CHANGE | RENAME_OLD_NAME | RENAME_NEW_NAME | INDEXABLE_CHANGE | BASIC_INFO_CHANGE | HARD_LINK_CHANGE | COMPRESSION_CHANGE | ENCRYPTION_CHANGE | OBJECT_ID_CHANGE | REPARSE_POINT_CHANGE | STREAM_CHANGE | CLOSE;
    }

    /// <summary>
    /// Owns a token handle and closes it with CloseHandle when the handle is disposed or finalized.
    /// Values 0 and -1 count as invalid, so they are never closed.
    /// </summary>
    [SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true)]
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal class SafeTokenHandleEx : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Parameterless constructor for the interop marshaller, which creates the wrapper and sets
        /// its handle when a native call returns a token through an out parameter.
        /// </summary>
        private SafeTokenHandleEx()
            : base(true)
        {
        }

        /// <summary>
        /// Wraps a raw handle obtained some other way, such as the linked token read from unmanaged
        /// memory. The wrapper takes ownership and closes the handle.
        /// </summary>
        internal SafeTokenHandleEx(IntPtr handle)
            : base(true)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return Win32Methods.CloseHandle(this.handle);
        }
    }

    /// <summary>
    /// Data block for a WM_COPYDATA message. lpData is marshaled as a pointer to an ANSI string,
    /// and cbData is set by the caller rather than computed from the string.
    /// </summary>
    internal struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)] public string lpData;

        public COPYDATASTRUCT(IntPtr dwData, int cbData, string lpData)
        {
            this.dwData = dwData;
            this.cbData = cbData;
            this.lpData = lpData;
        }
    }

}
