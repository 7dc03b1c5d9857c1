/*
 * Asynchronous Bluetooth operations: discoverability, scanning, listing discovered and paired
 * devices, pairing with PIN entry, and clearing pairings. Every method takes a CancellationToken
 * and wraps its outcome in a Result. The classic operations return BluetoothControlInfo, while the
 * two BLE methods return ResponseValue lists.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication;
using SerialPortWrapper;

namespace FMB.Core;

public interface IBluetoothDiscoverable
{
    Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken);
    Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the string addresses above, the BLE service query takes the device address as a byte
    /// array.
    /// </summary>
    Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken);
}
