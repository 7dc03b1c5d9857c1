/*
 * Opens a Bluetooth serial-port-profile connection and hands its stream to StreamLink, which does
 * all reading and writing. Connect parses the port name as an address and connects on a worker
 * thread; the listed exception kinds come back as a failed Result.
 */
using Configurator.Shared.Functional;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace SerialPortWrapper
{
    /// <summary>
    /// A device reached over Bluetooth SPP; the port name is the device's Bluetooth address.
    /// </summary>
    public class BlueToothLink : StreamLink
    {
        private BluetoothClient _client;

        public override async Task<Result> Connect(string portName, CancellationToken cancellationToken)
        {
            // Drops any earlier client first, so connecting twice does not leave one open.
            await Disconnect(cancellationToken).ConfigureAwait(false);
            if (!BluetoothAddress.TryParse(portName, out var address))
            {
                return Result.Fail($"Not a Bluetooth address: {portName}");
            }

            try
            {
                _client = new BluetoothClient();
                // The token only keeps the blocking connect from starting; once it runs, it is
                // awaited to the end.
                await Task.Run(() => _client.Connect(address, BluetoothService.SerialPort), cancellationToken).ConfigureAwait(false);
                Stream = _client.GetStream();
                return Result.Ok();
            }
            catch (Exception e) when (e is IOException or System.Net.Sockets.SocketException or PlatformNotSupportedException or InvalidOperationException)
            {
                return Result.Fail(e.Message);
            }
        }

        public override Task<Result> Disconnect(CancellationToken cancellationToken)
        {
            Stream = null;
            _client?.Dispose();
            _client = null;
            return Task.FromResult(Result.Ok());
        }
    }
}
