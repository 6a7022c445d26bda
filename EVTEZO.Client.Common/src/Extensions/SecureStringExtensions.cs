/*
 * Copies a SecureString into unmanaged memory, reads it back as a managed string, then zeroes and
 * frees the unmanaged buffer in finally. The returned string itself is plain text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace EVTEZO.Client.Common.Extensions
{
    internal static class SecureStringExtensions
    {
        public static String ToDecryptedString(this SecureString secureString)
        {
            // unmanaged string
            IntPtr unManagedString = IntPtr.Zero;
            try
            {
                unManagedString = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(unManagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unManagedString);
            }
        }
    }
}
