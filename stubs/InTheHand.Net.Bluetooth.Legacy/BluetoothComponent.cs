// Stand-in for the old 32feet BluetoothComponent API (absent from InTheHand.Net.Bluetooth 4.2.5):
// only the members this program calls.
using System.ComponentModel;
using InTheHand.Net.Sockets;

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Runs a device inquiry in the background with 4.2.5's BluetoothClient and reports it through
    /// events. Events are raised on a thread-pool thread. Dispose (and the Disposed event) come
    /// from Component; disposing cancels an inquiry in flight, which then raises nothing more.
    /// </summary>
    public class BluetoothComponent : Component
    {
        private readonly CancellationTokenSource _disposal = new();

        /// <summary>
        /// Raised once per device as it is found, with that one device.
        /// </summary>
        public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesProgress;

        /// <summary>
        /// Raised when the inquiry ends, with every device it returned, or with the error.
        /// </summary>
        public event EventHandler<DiscoverDevicesEventArgs> DiscoverDevicesComplete;

        /// <summary>
        /// Starts an inquiry and returns at once. The three kind flags pick devices by pairing,
        /// the only kind 4.2.5 exposes (Authenticated): paired devices are returned when
        /// authenticated or remembered is set, unpaired ones when unknown is set.
        /// discoverableOnly is not applied: 4.2.5 has no such choice, so whatever its inquiry
        /// returns is reported.
        /// </summary>
        public void DiscoverDevicesAsync(int maxDevices, bool authenticated, bool remembered, bool unknown,
            bool discoverableOnly, object state)
        {
            var token = _disposal.Token;
            Task.Run(async () =>
            {
                var devices = new List<BluetoothDeviceInfo>();
                try
                {
                    using var client = new BluetoothClient();
                    await foreach (var device in client.DiscoverDevicesAsync(token))
                    {
                        if (device.Authenticated ? !(authenticated || remembered) : !unknown)
                        {
                            continue;
                        }

                        devices.Add(device);
                        DiscoverDevicesProgress?.Invoke(this, new DiscoverDevicesEventArgs(new[] { device }, null, state));
                        if (devices.Count >= maxDevices)
                        {
                            break;
                        }
                    }
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception ex)
                {
                    DiscoverDevicesComplete?.Invoke(this, new DiscoverDevicesEventArgs(Array.Empty<BluetoothDeviceInfo>(), ex, state));
                    return;
                }

                if (!token.IsCancellationRequested)
                {
                    DiscoverDevicesComplete?.Invoke(this, new DiscoverDevicesEventArgs(devices.ToArray(), null, state));
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _disposal.Cancel();
            }

            base.Dispose(disposing);
        }
    }
}
