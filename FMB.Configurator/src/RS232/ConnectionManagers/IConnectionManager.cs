/*
 * Declares a device-detection handler and an asynchronous contract for a device session over a
 * serial link: connecting, querying statuses, reading and storing configuration, resetting to
 * defaults, setting a SIM PIN and disconnecting. Every operation takes a CancellationToken and
 * reports its outcome through a Result or Result<T>, not a bare return value.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.RS232.Connection.Response;
using FMB.Configurator.RS232.SerialPortMonitoring;
using FunctionalExtensions;
using SerialPortWrapper.Response;
using ConfiguratorConnectionType = FMB.Configurator.RS232.ConnectionType;

namespace FMB.Configurator.RS232.ConnectionManagers
{
    public delegate void DeviceDetectedEventHandler(object sender, DeviceDetectedEventArgs e);

    public interface IConnectionManager
    {
        /// <summary>
        /// Connects on the named port; a caller that leaves out timeout passes 2000.
        /// </summary>
        Task<Result<DeviceInfo>> Connect(string serialPort, CancellationToken cancellationToken, int timeout = 2000);
        /// <summary>
        /// With no port name, the implementation chooses the port, and timeout must be given.
        /// </summary>
        Task<Result<DeviceInfo>> Connect(CancellationToken cancellationToken, int timeout);
        Task<Result<DeviceInfo>> GetStatuses(CancellationToken cancellationToken, int timeout);
        /// <summary>
        /// Returns a plain Result with no DeviceInfo, unlike GetStatuses.
        /// </summary>
        Task<Result> GetStatusesFromAllPorts(CancellationToken cancellationToken, int timeout);
        Task<Result> Disconnect(CancellationToken cancellationToken, int timeout);
        Task<Result<List<ResponseValue>>> ReadConfiguration(CancellationToken cancellationToken, int timeout);
        Task<Result> StoreConfiguration(List<PropertyEntry> propertyEntries, CancellationToken cancellationToken, int timeout);        
        Task<Result> ResetToDefault(CancellationToken token, int timeout);
        /// <summary>
        /// The only member with no timeout, so any time limit rests on the token.
        /// </summary>
        Task<Result> SetSimPin(string simNum, string pin, CancellationToken cancellationToken);
    }
}
