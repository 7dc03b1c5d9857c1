namespace Configuration.Generator;

/// <summary>
/// The hardware options a device reports, such as "CAN" or "BLE".
/// </summary>
public class HardwareInformation
{
    public string[] HardwareOptionValues { get; private set; } = Array.Empty<string>();

    public void Set(string[] hardwareOptionValues)
    {
        HardwareOptionValues = hardwareOptionValues ?? Array.Empty<string>();
    }
}
