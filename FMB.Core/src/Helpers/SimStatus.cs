namespace FMB.Core.Helpers;

/// <summary>
/// State of a SIM card as the device reports it in its info reply.
/// </summary>
public enum SimStatus
{
    Absent,
    Init,
    PinNeed,
    Entering,
    Working,
    PukNeed
}

public static class SimStatusText
{
    /// <summary>
    /// Turns the device's status text, for example "NEED PIN", into a SimStatus. The text must
    /// match exactly; anything else throws InvalidCastException.
    /// </summary>
    public static SimStatus ToSimStatus(this string text) => text switch
    {
        "ABSENT" => SimStatus.Absent,
        "INIT" => SimStatus.Init,
        "NEED PIN" => SimStatus.PinNeed,
        "ENTERING" => SimStatus.Entering,
        "WORKING" => SimStatus.Working,
        "NEED PUK" => SimStatus.PukNeed,
        _ => throw new InvalidCastException($"Unknown SIM status: {text}")
    };
}
