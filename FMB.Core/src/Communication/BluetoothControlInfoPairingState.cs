/*
 * Bluetooth control record that adds an integer pairing state to the command and subcommand codes.
 */
namespace FMB.Core.Communication;

public class BluetoothControlInfoPairingState : BluetoothControlInfo
{
	public BluetoothControlInfoPairingState(int cmd, int subcmd, int state) : base(cmd, subcmd)
	{
		State = state;
	}

	public int State { get; set; }
}
