/*
 * Adds device info retrieval and SIM unlocking with a lock code to the security, status,
 * Bluetooth, capture and toggle contracts it extends.
 */
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Communication;

namespace FMB.Core;

public interface IDeviceInfo : ISecurity, IInternalStatus, IBluetoothDiscoverable, ICapture, IToggle
{
    Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken cancellationToken);
    Task<Result> UnlockSimCardCommand(string lockCode, CancellationToken cancellation);
}
