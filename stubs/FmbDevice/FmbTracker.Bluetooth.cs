// Stand-in for an FMB GPS tracker: its Bluetooth radio (":cfg_btcmd:" scan, pairing and paired
// list) and its Bluetooth Low Energy scan.
using System.Globalization;
using FMB.Core.Communication.Commands.BluetoothControlCommands;
using FMB.Core.Helpers.Enums.AdvancedCommand;

namespace FmbDevice;

public partial class FmbTracker
{
    private const int ListSlots = 10;
    private const string NoAddress = "000000000000";
    private BluetoothDevice? _pairing;

    /// <summary>
    /// A classic Bluetooth device in range: its address (12 hex digits), name and pairing PIN.
    /// </summary>
    public sealed record BluetoothDevice(string Address, string Name, string Pin);

    /// <summary>
    /// A low energy device in range: its 6-byte address, name, signal strength and service UUIDs.
    /// </summary>
    public sealed record BleDevice(byte[] Address, string Name, sbyte Rssi, string[] Services);

    public List<BluetoothDevice> BluetoothDevicesInRange { get; } = [];

    public List<BleDevice> BleDevicesInRange { get; } = [];

    private bool BluetoothScanning { get; set; }

    public bool BluetoothDiscoverable { get; private set; }

    /// <summary>
    /// Devices the last scan found, and devices paired with the tracker.
    /// </summary>
    private List<BluetoothDevice> DiscoveredDevices { get; } = [];

    private List<BluetoothDevice> PairedDevices { get; } = [];

    /// <summary>
    /// 0 idle, 1 waiting for the PIN, 2 paired, 3 pairing failed.
    /// </summary>
    private int PairingState { get; set; }

    /// <summary>
    /// ":cfg_btcmd:group,command[,parameter]", answered "&lt;BTCMDRES&gt;group,command,result...".
    /// </summary>
    private void AnswerBluetooth(string argument)
    {
        var arguments = argument.Split(',', 3);
        var parameter = arguments.Length > 2 ? arguments[2] : "";
        var command = int.Parse(arguments[1], CultureInfo.InvariantCulture);
        var result = arguments[0] switch
        {
            "0" => ScanCommand((BtScan)command, parameter),
            "1" => ListCommand((BtCtrl)command, parameter),
            _ => PairCommand((BtPair)command, parameter)
        };
        Send($"<BTCMDRES>{arguments[0]},{arguments[1]},{result}\r");
    }

    /// <summary>
    /// A scan finds every device in range and runs until stopped.
    /// </summary>
    private string ScanCommand(BtScan command, string parameter)
    {
        switch (command)
        {
            case BtScan.StartScan:
                BluetoothScanning = true;
                DiscoveredDevices.Clear();
                DiscoveredDevices.AddRange(BluetoothDevicesInRange);
                break;
            case BtScan.StopScan:
                BluetoothScanning = false;
                break;
            case BtScan.EnableDiscoverable:
                BluetoothDiscoverable = parameter != "0";
                break;
        }

        return Flag(command != BtScan.GetScanState || BluetoothScanning);
    }

    private string ListCommand(BtCtrl command, string address) => command switch
    {
        BtCtrl.GetDiscovered => DeviceList(DiscoveredDevices),
        BtCtrl.GetPaired => DeviceList(PairedDevices),
        BtCtrl.ClearAllPaired => Flag(PairedDevices.RemoveAll(_ => true) >= 0),
        _ => Flag(PairedDevices.RemoveAll(x => x.Address == address) > 0)
    };

    private string PairCommand(BtPair command, string parameter) => command switch
    {
        BtPair.GetPairingStatus => PairingState.ToString(CultureInfo.InvariantCulture),
        BtPair.StartPairingByAddress => Flag(StartPairing(parameter)),
        _ => Flag(EnterBluetoothPin(parameter))
    };

    /// <summary>
    /// The count, then ten address,name slots; empty slots have an all-zero address.
    /// </summary>
    private static string DeviceList(List<BluetoothDevice> devices) =>
        $"{devices.Count},{string.Join(",", Enumerable.Range(0, ListSlots).Select(i => i < devices.Count ? $"{devices[i].Address},{devices[i].Name}" : $"{NoAddress},"))}";

    private bool StartPairing(string address)
    {
        _pairing = DiscoveredDevices.Find(x => x.Address == address);
        PairingState = _pairing is null ? 0 : 1;
        return _pairing != null;
    }

    private bool EnterBluetoothPin(string pin)
    {
        if (_pairing is null)
        {
            return false;
        }

        var paired = pin == _pairing.Pin;
        if (paired && !PairedDevices.Contains(_pairing))
        {
            PairedDevices.Add(_pairing);
        }

        PairingState = paired ? 2 : 3;
        _pairing = null;
        return paired;
    }

    /// <summary>
    /// An acknowledgement with the device count, then one frame per device: a return code, the
    /// address (id 1), name (id 2) and signal strength (id 3).
    /// </summary>
    private IEnumerable<Reply> BleDiscover() =>
    [
        Acknowledge(BleDevicesInRange.Count),
        .. BleDevicesInRange.Select(x => Answer(CommandId.ScanBtBleDevices,
            [0, .. Value((StatusId)1, 0x12, x.Address), .. Text((StatusId)2, x.Name), .. I8((StatusId)3, x.Rssi)]))
    ];

    /// <summary>
    /// An acknowledgement with the service count, then one frame per service UUID (id 1); a device
    /// out of range has none.
    /// </summary>
    private IEnumerable<Reply> BleServices(byte[] address)
    {
        var services = BleDevicesInRange.Find(x => x.Address.SequenceEqual(address))?.Services ?? [];
        return [Acknowledge(services.Length), .. services.Select(x => Answer(CommandId.ConnectToBtBleDevice, [0, .. Text((StatusId)1, x)]))];
    }
}
