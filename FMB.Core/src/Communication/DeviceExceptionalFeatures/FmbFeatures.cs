/*
 * Feature set the factory returns when no other prefix list matches. Statuses need firmware 1.0.20
 * or newer, UART boot mode is supported, store-configuration timeouts are empty, and SD formatting
 * gets 30000 on both links.
 */
using SerialPortWrapper;

namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public sealed class FmbFeatures : IDeviceFeatures
{
    public const string Name = "FMB";
    private readonly DeviceInfo _deviceInfo;

    public FmbFeatures(DeviceInfo deviceInfo)
    {
        _deviceInfo = deviceInfo;
    }

    public bool Statuses()
    {
        // Version compares its components in order, so 1.0.19 gives false and 1.1.0 gives true.
        return _deviceInfo.FirmwareVersion >= new Version(1, 0, 20);
    }

    public bool UartBootModeSupported()
    {
        return true;
    }

    public Dictionary<LinkType, int> StoreConfigurationTimeouts()
    {
        return new Dictionary<LinkType, int>();
    }

    public Dictionary<LinkType, int> FormatSdCardTimeouts()
    {
        return new Dictionary<LinkType, int>
        {
            { LinkType.Uart, 30000 },
            { LinkType.Usb, 30000 },
        };
    }

    public DeviceFamily GetFamily()
    {
        return DeviceFamily.FMB;
    }
}
