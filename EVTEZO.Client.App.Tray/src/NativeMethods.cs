/*
 * Declares the two user32 calls the tray uses to restore another process's main window and bring
 * it to the foreground.
 */
using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.Tray
{
    [System.Security.SuppressUnmanagedCodeSecurity()]

    internal class NativeMethods
    {
        /// <summary>
        /// Win32 show command that activates a window and restores it if it is minimized or
        /// maximized.
        /// </summary>
        public const int SW_SHOWNORMAL = 1;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAsAttribute(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAsAttribute(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hwnd);
    }
}
