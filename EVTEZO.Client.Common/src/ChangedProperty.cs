/*
 * Numbers the configuration settings whose change a ConfigChanged handler is told about.
 */
namespace EVTEZO.Client.Common
{
    /// <summary>
    /// The first member is set to 1, so each later member counts up from there and no member is
    /// zero.
    /// </summary>
    internal enum ChangedProperty
    {
        ServerEndpoint = 1,
        PolicyUpdateInterval,
        FileUpdateInterval,
        CheckVal,
        EVTEZOScanSchedule,
        ResetJournalState,
        UseApproval,
        UseRightClickMenu,
        UseState
    }
}
