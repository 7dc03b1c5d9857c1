namespace FMB.Core.Communication.Models;

/// <summary>
/// Lock state of a TST100 lock as its status reports it.
/// </summary>
public enum TstStatus
{
    Unknown,
    Locked,
    Unlocked
}
