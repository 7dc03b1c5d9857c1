namespace FMB.Core.Communication;

/// <summary>
/// The device's list of discovered or paired Bluetooth devices, address to name.
/// </summary>
public class BluetoothControlInfoDevList : BluetoothControlInfo
{
	public BluetoothControlInfoDevList(int cmd, int subcmd) : base(cmd, subcmd)
	{
	}

	public Dictionary<string, string> List { get; } = new Dictionary<string, string>();
}
