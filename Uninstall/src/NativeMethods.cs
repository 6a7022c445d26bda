/*
 * Gathers Win32 declarations for three jobs: enabling or disabling a window's Close command
 * through its system menu, Restart Manager calls that report which processes hold given resources,
 * and MoveFileEx for moving or deleting files at reboot. SetCloseButton is the only managed
 * wrapper. The Restart Manager functions return a Win32 error code directly, with zero for
 * success. They are used in order: RmStartSession opens a session, RmRegisterResources adds files,
 * processes or services, RmGetList queries it, and RmEndSession closes it.
 */
using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;


namespace Uninstall
{
    public class NativeMethods
    {
        //
        // Set close button
        //
        public const uint SC_CLOSE = 0xF060;
        public const uint MF_ENABLED = 0x0;
        public const uint MF_GRAYED = 0x1;
        public const uint MF_DISABLED = 0x2;

        internal static void SetCloseButton(IntPtr hWnd, bool enabled)
        {
            // GetSystemMenu with bRevert false returns the window's own system menu. SC_CLOSE is
            // passed as a command identifier, so true sends MF_ENABLED (0) and false sends
            // MF_DISABLED (2).
            EnableMenuItem(GetSystemMenu(hWnd, false), SC_CLOSE, enabled ? MF_ENABLED : MF_DISABLED);
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        //
        // Restart Manager
        //
        public const int CCH_RM_MAX_APP_NAME = 255;
        public const int CCH_RM_MAX_SVC_NAME = 63;
        /// <summary>
        /// RmGetList returns this code when rgAffectedApps is shorter than the count it needs, and
        /// it reports that count in pnProcInfoNeeded.
        /// </summary>
        public const int ERROR_MORE_DATA = 234;

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmRegisterResources(uint pSessionHandle,
            uint nFiles,
            string[] rgsFilenames,
            uint nApplications,
            [In] RM_UNIQUE_PROCESS[] rgApplications,
            uint nServices,
            string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmGetList(uint dwSessionHandle,
            out uint pnProcInfoNeeded,
            ref uint pnProcInfo,
            [In, Out] RM_PROCESS_INFO[] rgAffectedApps,
            ref uint lpdwRebootReasons);

        //
        // Reboot delete
        //
        
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool MoveFileEx(
            string lpExistingFileName,
            string lpNewFileName,
            MoveFileFlags dwFlags );     
    }
}
