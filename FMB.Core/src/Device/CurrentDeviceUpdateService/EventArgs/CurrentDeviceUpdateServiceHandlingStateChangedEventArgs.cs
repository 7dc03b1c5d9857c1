/*
 * Request telling the update service to start or stop polling. The constructor is private, so
 * senders use the Run or Stop property, each of which is built on first access and then reused.
 */
using FMB.Core.Device.CurrentDeviceUpdateService.Enums;

namespace FMB.Core.Device.CurrentDeviceUpdateService.EventArgs;

public sealed class CurrentDeviceUpdateServiceHandlingStateChangedEventArgs : System.EventArgs
{
	private static CurrentDeviceUpdateServiceHandlingStateChangedEventArgs? _run;
	private static CurrentDeviceUpdateServiceHandlingStateChangedEventArgs? _stop;

	private CurrentDeviceUpdateServiceHandlingStateChangedEventArgs(
		CurrentDeviceUpdateServiceState state) : base()
	{
		State = state;
	}

	public static CurrentDeviceUpdateServiceHandlingStateChangedEventArgs Run
	{
		// Created on the first read and returned from the cached field afterwards.
		get { return _run ??= new CurrentDeviceUpdateServiceHandlingStateChangedEventArgs(CurrentDeviceUpdateServiceState.Run); }
	}

	public static CurrentDeviceUpdateServiceHandlingStateChangedEventArgs Stop
	{
		get { return _stop ??= new CurrentDeviceUpdateServiceHandlingStateChangedEventArgs(CurrentDeviceUpdateServiceState.Stop); }
	}

	public CurrentDeviceUpdateServiceState State { get; }
}
