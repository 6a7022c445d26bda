using System;
using Microsoft.Win32.SafeHandles;

namespace EVTEZO.Client.App.Updater.Lib
{
    /// <summary>
    /// Owns a token handle and closes it once; zero and -1 both count as invalid.
    /// </summary>
    internal class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeTokenHandle()
            : base(true)
        {
        }

        internal SafeTokenHandle(IntPtr handle)
            : base(true)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return NativeMethods.CloseHandle(handle);
        }
    }
}
