/*
 * Feature set with every capability off: no statuses, no UART boot mode, empty timeout
 * dictionaries and an undefined family. It takes no DeviceInfo, so no connected device is needed.
 */
using SerialPortWrapper;

namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public sealed class OfflineFeatures : IDeviceFeatures
{
    public bool Statuses()
    {
        return false;
    }

    public bool UartBootModeSupported()
    {
        return false;
    }

    public Dictionary<LinkType, int> StoreConfigurationTimeouts()
    {
        return new Dictionary<LinkType, int>();
    }

    public Dictionary<LinkType, int> FormatSdCardTimeouts()
    {
        return new Dictionary<LinkType, int>();
    }

    public DeviceFamily GetFamily()
    {
        return DeviceFamily.Undefined;
    }
}
