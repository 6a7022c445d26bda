/*
 * Declares the Win32 calls the setup program uses from user32 and the Restart Manager library,
 * plus the constants passed to them. Only SetCloseButton wraps calls here: it gets the window's
 * system menu and then enables or grays its Close item. Callers of the Restart Manager entry
 * points have to follow that API's order: RmStartSession, RmRegisterResources, RmGetList, then
 * RmEndSession with the same handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace EVTEZOSetup
{
    /// <summary>
    /// Skips the runtime's security stack walk on every native call made through this class.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class NativeMethods
    {
        /// <summary>
        /// The command ID of the system menu's Close item. MF_BYCOMMAND is zero, so with no
        /// MF_BYPOSITION flag EnableMenuItem reads this as a command ID rather than a position.
        /// </summary>
        public const UInt32 SC_CLOSE = 0xF060;
        public const uint MF_ENABLED = 0x00000000;
        public const uint MF_GRAYED = 0x00000001;
        /// <summary>
        /// SetCloseButton ORs this with MF_GRAYED, giving 0x3, so the item is both inert and drawn
        /// gray.
        /// </summary>
        public const uint MF_DISABLED = 0x00000002;
        /// <summary>
        /// The Restart Manager's character limits for application and service names in its process
        /// records.
        /// </summary>
        public const int CCH_RM_MAX_APP_NAME = 255;
        public const int CCH_RM_MAX_SVC_NAME = 63;
        /// <summary>
        /// RmGetList returns this when the array passed in is too small; pnProcInfoNeeded then
        /// holds the count required for a second call.
        /// </summary>
        public const int ERROR_MORE_DATA = 234;
        /// <summary>
        /// Edit-control message that sets the gray hint text shown while the box is empty; it is
        /// sent through SendMessage with the text as lParam.
        /// </summary>
        public const int EM_SETCUEBANNER = 0x1501;

        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// lParam is always marshalled as a UTF-16 pointer, whatever CharSet selects for the entry
        /// point.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern int SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, [In] RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        /// <summary>
        /// The out handle is what the other Rm functions take; the session key is a caller-supplied
        /// string buffer.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmEndSession(uint pSessionHandle);

        /// <summary>
        /// pnProcInfo is in/out: on entry the length of rgAffectedApps, on return the number of
        /// entries filled.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        public static void SetCloseButton(IntPtr hWnd, bool enabled)
        {
            // With bRevert false, this returns the window's current menu copy instead of resetting
            // it to the default.
            IntPtr systemMenu = GetSystemMenu(hWnd, false);
            // The previous-state value EnableMenuItem returns is discarded, so a bad handle goes
            // unnoticed.
            EnableMenuItem(systemMenu, SC_CLOSE, enabled == true ? MF_ENABLED : MF_DISABLED | MF_GRAYED);
        }
    }
}
