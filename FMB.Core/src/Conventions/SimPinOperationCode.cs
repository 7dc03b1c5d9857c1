namespace FMB.Core.Conventions;

/// <summary>
/// SIM PIN operations the device performs on ":cfg_pin_op:".
/// </summary>
public enum SimPinOperationCode
{
    EnterPin = 0,
    EnterPuk = 1,
    EnablePin = 2,
    DisablePin = 3,
    ChangePin = 4
}
