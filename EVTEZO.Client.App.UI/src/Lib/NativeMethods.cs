/*
 * Declares the user32 imports and message, hit-test and flag values MainForm relies on for its
 * borderless window: edge hit-tests for resizing, dragging the body, painting the frame, redrawing
 * after resize, receiving WM_COPYDATA requests and minimizing windows.
 */
using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.UI.Lib
{
    /// <summary>user32 calls, messages and codes used by Program, MainForm and IEUtil.</summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// The uint form suits the SendMessage overload whose msg parameter is uint.
        /// </summary>
        public const uint WM_COPYDATA = 0x004A;

        public enum WindowMessages
        {
            WM_COPYDATA = 0x004A,
            WM_NCHITTEST = 0x0084,
            WM_NCPAINT = 0x0085,
            WM_MOUSEMOVE = 0x0200
        }

        /// <summary>WM_NCHITTEST results.</summary>
        public enum HitTest
        {
            /// <summary>
            /// MainForm turns an HTCLIENT result from the base handler into HTCAPTION, so the
            /// window body can be dragged.
            /// </summary>
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17
        }

        /// <summary>ShowWindow nCmdShow values.</summary>
        public enum WindowShowStyle
        {
            /// <summary>
            /// BtnFrmMin_Click passes this value to ShowWindow.
            /// </summary>
            ShowMinimized = 2
        }

        /// <summary>
        /// OnResize combines all three flags so the custom frame repaints at once.
        /// </summary>
        [Flags]
        public enum RedrawWindowFlags : uint
        {
            Invalidate = 0x0001,
            UpdateNow = 0x0100,
            Frame = 0x0400
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// DragMoveForm calls this with 0xA1 and HTCAPTION right after ReleaseCapture to start a
        /// native drag.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Each DC from GetWindowDC must be returned through ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);
    }
}
