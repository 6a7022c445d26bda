using System;

namespace Uninstall
{
    /// <summary>
    /// dwFlags of MoveFileEx. With MOVEFILE_DELAY_UNTIL_REBOOT and no new name, the file is
    /// deleted at the next restart.
    /// </summary>
    [Flags]
    internal enum MoveFileFlags : uint
    {
        MOVEFILE_DELAY_UNTIL_REBOOT = 0x00000004
    }
}
