/*
 * Sock1Usage values from 0 to 3: none, old or new firmware download, and device configuration,
 * each with a Description string.
 */
using System.ComponentModel;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

public enum Sock1Usage
{
    [Description("status.none")]
    None = 0,

    [Description("status.firmware_download_old")]
    FirmwareDownloadOld = 1,

    [Description("status.firmware_download_new")]
    FirmwareDownloadNew = 2,

    [Description("status.device_configuration")]
    DeviceConfiguration = 3
}
