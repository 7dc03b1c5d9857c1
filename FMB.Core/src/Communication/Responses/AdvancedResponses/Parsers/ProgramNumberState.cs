namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Progress of the device's LV-CAN program number scan.
    /// </summary>
    public enum ProgramNumberState
    {
        InvalidResponse,
        CanBusNotConnected,
        AutoScanStarted,
        AutoScanInProgress,
        Timeout,
        Complete
    }
}
