/*
 * Picks a device's feature set by matching the start of its hardware version against known prefix
 * lists, and falls back to the generic FMB set.
 */
namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public class DeviceFeaturesFactory
{
    public static IDeviceFeatures Create(DeviceInfo deviceInfo)
    {
        // The 640-group list is checked first, so it wins any overlap. A null or empty hardware
        // version matches nothing and ends in FmbFeatures. For example, "FMC650..." gives
        // Fmb640Features.
        if (Fmb640Features.Hardwares.Any(hardware => !string.IsNullOrEmpty(deviceInfo.HwVersion) && deviceInfo.HwVersion.StartsWith(hardware)))
        {
            return new Fmb640Features(deviceInfo);
        }

        if (TatFeatures.Hardwares.Any(hardware => !string.IsNullOrEmpty(deviceInfo.HwVersion) && deviceInfo.HwVersion.StartsWith(hardware)))
        {
            return new TatFeatures(deviceInfo);
        }

        return new FmbFeatures(deviceInfo);
    }
}
