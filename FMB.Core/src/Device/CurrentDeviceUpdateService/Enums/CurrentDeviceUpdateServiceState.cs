/*
 * Run or Stop, the counterpart of CurrentDeviceUpdateServiceCurrentState's Running and Stopped.
 */
namespace FMB.Core.Device.CurrentDeviceUpdateService.Enums;

public enum CurrentDeviceUpdateServiceState
{
    Run,
    Stop
}
