/*
 * Abstract base for Bluetooth control records, holding the command and subcommand codes every
 * variant carries.
 */
namespace FMB.Core.Communication;

public abstract class BluetoothControlInfo
{
	protected BluetoothControlInfo(int cmd, int subcmd)
	{
		Cmd = cmd;
		Subcmd = subcmd;
	}

	public int Cmd { get; set; }
	public int Subcmd { get; set; }
}
