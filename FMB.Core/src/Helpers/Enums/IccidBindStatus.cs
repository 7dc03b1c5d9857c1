namespace FMB.Core.Helpers.Enums;

/// <summary>
/// SIM (ICCID) binding state reported by the device as one byte, 0 to 4. Reading is the program's
/// own state while no answer has arrived. Normal is a device bound to its SIM; NotBinded and
/// Failure are the states in which an activation code can be entered.
/// </summary>
public enum IccidBindStatus : byte
{
    NotBind = 0,
    Initializing = 1,
    Bind = 2,
    Locked = 3,
    ForcedLocked = 4,
    Reading = 0xFF,

    Normal = Bind,
    NotBinded = NotBind,
    Failure = Locked
}
