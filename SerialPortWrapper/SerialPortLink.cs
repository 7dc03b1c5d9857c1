using System.IO.Ports;
using Configurator.Shared.Functional;

namespace SerialPortWrapper
{
    /// <summary>
    /// A device on a serial port (USB or UART): 115200 baud, 8 data bits, no parity, one stop bit,
    /// DTR and RTS on.
    /// </summary>
    public class SerialPortLink : StreamLink
    {
        private SerialPort _serialPort;

        public override async Task<Result> Connect(string portName, CancellationToken cancellationToken)
        {
            await Disconnect(cancellationToken).ConfigureAwait(false);
            try
            {
                _serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One)
                {
                    DtrEnable = true,
                    RtsEnable = true,
                    WriteTimeout = 1000
                };
                _serialPort.Open();
                Stream = _serialPort.BaseStream;
                // The device needs a moment after the port opens before it takes commands.
                await Task.Delay(1000, cancellationToken).ConfigureAwait(false);
                return Result.Ok();
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or ArgumentException or InvalidOperationException)
            {
                return Result.Fail(e.Message);
            }
        }

        public override Task<Result> Disconnect(CancellationToken cancellationToken)
        {
            Stream = null;
            _serialPort?.Dispose();
            _serialPort = null;
            return Task.FromResult(Result.Ok());
        }
    }
}
