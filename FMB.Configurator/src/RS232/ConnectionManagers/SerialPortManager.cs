/*
 * Connection manager over a serial port link: 115200 baud, no parity, one stop bit, DTR and RTS
 * on, and one-second read and write timeouts. The constructor applies this configuration once.
 * Connect sets the port name on the same shared configuration, applies it again, waits one second,
 * and then calls the base class's Connect overload.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.RS232.Connection.Response;
using FunctionalExtensions;
using log4net;
using SerialPortWrapper.Links.SerialPortLink;

namespace FMB.Configurator.RS232.ConnectionManagers
{
    public class SerialPortManager : ConnectionManagerBase<SerialPortManager>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly SerialPortLinkConfiguration _configuration;

        public SerialPortManager() : base(new SerialPortLink())
        {
            _configuration = CreateSerialPortLinkConfiguration();

            Link.Configure(_configuration);
        }

        private SerialPortLinkConfiguration CreateSerialPortLinkConfiguration()
        {
            return new SerialPortLinkConfiguration
            {
                SerialPortBaudRate = 115200,
                SerialPortParity = System.IO.Ports.Parity.None,
                SerialPortStopBits = System.IO.Ports.StopBits.One,
                SerialPortDtrEnable = true,
                SerialPortRtsEnable = true,
                SerialPortReadTimeout = 1000,
                SerialPortWriteTimeout = 1000
            };
        }

        public override async Task<Result<DeviceInfo>> Connect(string serialPort, CancellationToken cancellationToken, int timeout = 2000)
        {
            _configuration.SerialPortName = serialPort;
            Link.Configure(_configuration);

            // The wait observes the cancellation token, so cancelling during it ends the call with
            // a cancellation exception before any connect attempt.
            await TaskEx.Delay(1000, cancellationToken); //wait to open port before sending info command

            return await Connect(cancellationToken, timeout);
        }

        
    }
}
