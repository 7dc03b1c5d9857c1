namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// One status value of the device, already converted from its type tag to a number, text or bytes.
/// </summary>
public sealed class StatusData
{
    public StatusData(object convertedValue)
    {
        ConvertedValue = convertedValue;
    }

    public object ConvertedValue { get; }
}
