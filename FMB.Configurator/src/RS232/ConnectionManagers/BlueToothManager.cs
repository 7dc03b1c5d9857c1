/*
 * Connection manager over a Bluetooth link. The constructor builds one link configuration and
 * applies it. Connect writes the requested device name into that same shared configuration,
 * applies it again, and hands over to the base class's Connect overload.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.RS232.Connection.Response;
using FunctionalExtensions;
using log4net;
using SerialPortWrapper.Links.BlueToothLink;

namespace FMB.Configurator.RS232.ConnectionManagers
{
    public class BlueToothManager : ConnectionManagerBase<BlueToothManager>
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly BlueToothLinkConfiguration _configuration;

        public BlueToothManager() : base(new BlueToothLink())
        {
            _configuration = CreateBlueToothLinkConfiguration();

            Link.Configure(_configuration);
        }

        /// <summary>
        /// Fixed search settings; DeviceName is not set here and is filled in by Connect.
        /// </summary>
        private BlueToothLinkConfiguration CreateBlueToothLinkConfiguration()
        {
            return new BlueToothLinkConfiguration
            {
                NaxDevices = 255,
                Authenticated = true,
                Remembered = false,
                Unknown = false,
                DiscoverableOnly = false
            };
        }

        public override async Task<Result<DeviceInfo>> Connect(string deviceName, CancellationToken cancellationToken, int timeout = 2000)
        {
            // The configuration object is reused across calls, so each call overwrites the
            // previous device name.
            _configuration.DeviceName = deviceName;
            Link.Configure(_configuration);

            return await Connect(cancellationToken, timeout);
        }
    }
}
