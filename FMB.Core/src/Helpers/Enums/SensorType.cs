namespace FMB.Core.Helpers.Enums;

/// <summary>
/// Sensors whose ids the device can list: Dallas temperature sensors and LLS fuel level sensors.
/// </summary>
public enum SensorType
{
    Dallas,
    Lls
}
