/*
 * Immutable message carrying the ICCID bind status that was just stored on the current device.
 */
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Device.CurrentDeviceUpdateService.EventArgs;

public class IccidStatusChangedEventArgs : System.EventArgs
{
	public IccidStatusChangedEventArgs(IccidBindStatus iccidBindStatus)
	{
		IccidBindStatus = iccidBindStatus;
	}

	public IccidBindStatus IccidBindStatus { get; }
}
