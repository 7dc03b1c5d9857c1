namespace FMB.Core.Helpers.Enums;

/// <summary>
/// Outcome of the device's last DTC read from the vehicle, as reported by the DTC status parameter.
/// </summary>
public enum FmcanDtcLastAttemptStatus
{
    Success = 0,
    ScanInProgress = 1,
    NoDataFromEcu = 2,
    InternalError = 3
}
