/*
 * Bluetooth control record that adds a flag telling whether a scan is running.
 */
namespace FMB.Core.Communication;

public class BluetoothControlInfoScanState : BluetoothControlInfo
{
	public BluetoothControlInfoScanState(int cmd, int subcmd, bool running) : base(cmd, subcmd)
	{
		Running = running;
	}

	public bool Running { get; set; }
}
