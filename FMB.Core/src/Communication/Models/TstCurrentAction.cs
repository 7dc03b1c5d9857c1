namespace FMB.Core.Communication.Models;

/// <summary>
/// The lock command a TST100 lock slot is waiting for, if any.
/// </summary>
public enum TstCurrentAction
{
    None,
    Connecting,
    Updating,
    Unlocking,
    ChangingPassword
}
