using System;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.App.UI.Lib
{
    /// <summary>
    /// WM_COPYDATA data block; cbData must match the byte length of lpData as marshalled to ANSI.
    /// </summary>
    internal struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)] public string lpData;
    }
}
