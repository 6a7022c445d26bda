using System;
using System.Runtime.InteropServices;
using System.Security;

namespace EVTEZO.Client.Service.Auth.UI.Lib
{
    /// <summary>
    /// The user32 calls and constants the sign-in form uses for its border, dragging, minimizing
    /// and the cue banners of its text boxes.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal class NativeMethods
    {
        public const int HTCLIENT = 1;
        public const int HTCAPTION = 2;

        internal enum WindowsMessage
        {
            WM_NCHITTEST = 0x0084,
            WM_NCPAINT = 0x0085,
            WM_NCLBUTTONDOWN = 0x00A1,
            WM_NCLBUTTONDBLCLK = 0x00A3,
        }

        internal enum HitTest
        {
            HTCAPTION = 2,
        }

        internal enum PlaceholderMsg
        {
            EM_SETCUEBANNER = 0x1501,
        }

        internal enum WindowState
        {
            SW_SHOWMINIMIZED = 2,
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, WindowState nCmdShow);
    }
}
