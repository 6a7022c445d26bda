/*
 * Interop struct that names one process by its ID together with its start time.
 */
using System.Runtime.InteropServices;

namespace EVTEZOSetup
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RM_UNIQUE_PROCESS
    {
        public int dwProcessId;
        /// <summary>
        /// The start time tells apart two processes that were given the same ID at different times.
        /// </summary>
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }
}
