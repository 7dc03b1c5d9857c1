/*
 * Bluetooth control record that adds only a success flag to the command and subcommand codes.
 */
namespace FMB.Core.Communication;

public class BluetoothControlInfoDefault : BluetoothControlInfo
{
	public BluetoothControlInfoDefault(int cmd, int subcmd, bool success) : base(cmd, subcmd)
	{
		Success = success;
	}

	public bool Success { get; set; }
}
