/*
 * Bluetooth scan control: stop, start, query state, enable discoverability.
 */
namespace FMB.Core.Communication.Commands.BluetoothControlCommands;

public enum BtScan
{
    StopScan,
    StartScan,
    GetScanState,
    EnableDiscoverable
}
