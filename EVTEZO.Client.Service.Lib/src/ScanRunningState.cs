namespace EVTEZO.Client.Service.Lib
{
    /// <summary>
    /// Values of ScanStatus.RunningState, which is an int on the wire.
    /// </summary>
    internal static class ScanRunningState
    {
        public const int NotRunning = 0;

        public const int Stopping = 3;
    }
}
