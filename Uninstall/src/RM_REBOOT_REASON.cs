/*
 * Holds Restart Manager reboot-reason bit flags that can combine, so a result of 0x5 means
 * permission denied plus critical process.
 */
namespace Uninstall
{
    class RM_REBOOT_REASON
    {
        public const uint RmRebootReasonNone =                 0x0;
        public const uint RmRebootReasonPermissionDenied =     0x1;
        public const uint RmRebootReasonSessionMismatch =      0x2;
        public const uint RmRebootReasonCriticalProcess =      0x4;
        public const uint RmRebootReasonCriticalService =      0x8;
        public const uint RmRebootReasonDetectedSelf =         0x10;
    }
}
