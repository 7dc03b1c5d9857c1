/*
 * Carries the service's actual state, sent as Running when the polling loop starts and Stopped
 * when it ends.
 */
using FMB.Core.Device.CurrentDeviceUpdateService.Enums;

namespace FMB.Core.Device.CurrentDeviceUpdateService.EventArgs;

public class CurrentDeviceUpdateServiceCurrentStateChangedEventArgs(
	CurrentDeviceUpdateServiceCurrentState iccidBindingCheckState)
	: System.EventArgs
{
	public CurrentDeviceUpdateServiceCurrentState IccidBindingCheckState { get; } = iccidBindingCheckState;
}
