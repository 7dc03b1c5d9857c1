/*
 * Bluetooth control operations: list discovered or paired devices, or clear pairings.
 */
namespace FMB.Core.Communication.Commands.BluetoothControlCommands;

public enum BtCtrl
{
    GetDiscovered,
    GetPaired,
    ClearAllPaired,
    ClearPairedByAddress
}
