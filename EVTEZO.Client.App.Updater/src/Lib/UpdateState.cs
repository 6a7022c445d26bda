namespace EVTEZO.Client.App.Updater.Lib
{
    /// <summary>
    /// Value of Configuration.AgentUpdateState; the service starts an update only when it is Idle (0).
    /// </summary>
    internal enum UpdateState
    {
        Idle = 0,
        Progress = 1
    }
}
