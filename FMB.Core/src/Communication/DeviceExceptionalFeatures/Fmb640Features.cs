/*
 * Reports what the 640 hardware group supports: statuses from firmware 0.1.0 up, no UART boot
 * mode, and longer store-configuration and SD-format timeouts on USB than on UART. Each timeout
 * method builds a new dictionary on every call.
 */
using SerialPortWrapper;

namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public sealed class Fmb640Features : IDeviceFeatures
{
    /// <summary>
    /// Prefixes that DeviceFeaturesFactory matches with StartsWith, so a hardware version such as
    /// "FMB641..." only has to begin with one of them.
    /// </summary>
    public static readonly IReadOnlyCollection<string> Hardwares = new List<string>
    {
        "FMB640",
        "FMB641",
        "FMB650",
        "FMC640",
        "FMC650",
        "FMM640",
        "MCX301",
        "MCX3M1",
        "FMM650"
    };

    private readonly DeviceInfo _deviceInfo;

    public Fmb640Features(DeviceInfo deviceInfo)
    {
        _deviceInfo = deviceInfo;
    }

    public bool Statuses()
    {
        return _deviceInfo.FirmwareVersion >= new Version(0, 1, 0);
    }

    public bool UartBootModeSupported()
    {
        return false;
    }

    public Dictionary<LinkType, int> StoreConfigurationTimeouts()
    {
        return new Dictionary<LinkType, int>
        {
            { LinkType.Uart, 20000 },
            { LinkType.Usb, 30000 },
        };
    }

    public Dictionary<LinkType, int> FormatSdCardTimeouts()
    {
        return new Dictionary<LinkType, int>
        {
            { LinkType.Uart, 30000 },
            { LinkType.Usb, 45000 },
        };
    }

    public DeviceFamily GetFamily()
    {
        return DeviceFamily.FMX64;
    }
}
