/*
 * Bluetooth pairing steps: query status, pair by address, enter a PIN.
 */
namespace FMB.Core.Communication.Commands.BluetoothControlCommands;

public enum BtPair
{
    GetPairingStatus,
    StartPairingByAddress,
    EnterPin
}
