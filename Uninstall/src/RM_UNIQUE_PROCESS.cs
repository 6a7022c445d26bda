using System.Runtime.InteropServices;

namespace Uninstall
{
    /// <summary>
    /// A process ID with its start time, which together identify one process even when IDs are
    /// reused.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RM_UNIQUE_PROCESS
    {
        public int dwProcessId;
        public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }
}
