/*
 * Names device families and declares per-family feature queries, including store-configuration and
 * SD-format timeouts keyed by link type. Undefined is first, so it is the enum's default value.
 */
using System.Collections.Generic;
using SerialPortWrapper;

namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public enum DeviceFamily
{
    Undefined,
    FMB,
    FMX64,
    TAT
}

public interface IDeviceFeatures
{
    public bool Statuses();
    public bool UartBootModeSupported();

    public Dictionary<LinkType, int> StoreConfigurationTimeouts();

    public Dictionary<LinkType, int> FormatSdCardTimeouts();
    public DeviceFamily GetFamily();
}
