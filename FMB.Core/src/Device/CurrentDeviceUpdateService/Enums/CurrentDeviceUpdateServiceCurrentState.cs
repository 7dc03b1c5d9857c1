/*
 * Reports whether the current-device update service is Running or Stopped.
 */
namespace FMB.Core.Device.CurrentDeviceUpdateService.Enums;

public enum CurrentDeviceUpdateServiceCurrentState
{
    Running,
    Stopped
}
