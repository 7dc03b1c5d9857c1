/*
 * Drives a device's configuration protocol over a serial link by writing a command through Link,
 * reading the reply (mostly under a timeout) and checking the reply text or its parsed values. The
 * steps are chained with Result extension methods, so the first failure skips the remaining steps
 * and becomes the returned result. Connect opens the link and runs a handshake; the other
 * operations write to the link without opening it. GetStatusesFromAllPorts tries each available
 * port through the abstract port-specific Connect and raises OnDeviceDetected for each device that
 * answers. StoreConfiguration sends batches of parameter writes and then a store command, and
 * ResetToDefault resets the device and then stores.
 */
using Microsoft.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.Entry;
using FMB.Configurator.RS232.Connection;
using FMB.Configurator.RS232.Connection.Commands;
using FMB.Configurator.RS232.Connection.Commands.StoreConfiguration;
using FMB.Configurator.RS232.Connection.Response;
using FunctionalExtensions;
using log4net;
using SerialPortWrapper.Interfaces;
using SerialPortWrapper.Response;

namespace FMB.Configurator.RS232.ConnectionManagers
{
    /// <summary>
    /// T is the concrete manager type, and the new() constraint is what lets Current create it.
    /// </summary>
    public abstract class ConnectionManagerBase<T> : IConnectionManager where T : class, new()
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each T gets its own
        /// singleton.
        /// </summary>
        private static T _current;

        /// <summary>
        /// Starts as an empty delegate, so the call in GetStatusesFromAllPorts needs no null check
        /// when nobody has subscribed.
        /// </summary>
        private DeviceDetectedEventHandler deviceDetectedEventHandler = delegate { };

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly object Lock = new object();

        protected ConnectionManagerBase(ILink link)
        {
            Link = link;
        }

        public event DeviceDetectedEventHandler OnDeviceDetected
        {
            add { deviceDetectedEventHandler += value; }
            remove { deviceDetectedEventHandler -= value; }
        }

        public ILink Link { get; private set; }

        /// <summary>
        /// Uses double-checked locking. The outer check skips the lock once the instance exists,
        /// and the inner check stops two threads that both passed the outer check from each
        /// creating an instance.
        /// </summary>
        public static T Current
        {
            get
            {
                if (_current != null) return _current;
                lock (Lock)
                {
                    if (_current == null)
                    {
                        _current = new T();
                    }
                }
                return _current;
            }
        }

        /// <summary>
        /// GetStatusesFromAllPorts calls this overload once per port.
        /// </summary>
        public abstract Task<Result<DeviceInfo>> Connect(string port, CancellationToken cancellationToken, int timeout = 2000);

        /// <summary>
        /// Handshake order: open the link, send the connect command, and require
        /// "&lt;CFG_CONNECT&gt;\r" in the reply. Then send the info command and parse its reply
        /// into DeviceInfo. Any failed step closes the link through OnFailure.
        /// </summary>
        public virtual async Task<Result<DeviceInfo>> Connect(CancellationToken cancellationToken, int timeout)
        {
            var infoCommand = new InfoCommand();

            var result = await Link.Connect(cancellationToken)
                .OnSuccess(() => Link.WriteAsync(new ConnectCommand(), cancellationToken))
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(t => Link.ReadAsync(t), timeout, "Connect command timeout", cancellationToken)
                    .ToResult("Failed to get connect response", Log))
                .Ensure(x => x.ResponseText.Contains("<CFG_CONNECT>\r"), "Bad connect response")
                .OnSuccess(a => Link.WriteAsync(infoCommand, cancellationToken))
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), timeout, "Info command timeout", cancellationToken)
                    .ToResult("Not connected", Log))
                .OnSuccess(infoResponse => GetInfoValues(infoResponse)
                    .ToResult("failed to get info", Log))
                .OnFailure(() => Link.Disconnect(cancellationToken));

            return result;
        }

        /// <summary>
        /// Runs the info half of Connect on an already open link, without the handshake; on failure
        /// it also closes the link.
        /// </summary>
        public virtual async Task<Result<DeviceInfo>> GetStatuses(CancellationToken cancellationToken, int timeout)
        {
            var infoCommand = new InfoCommand();

            var result = await Link.WriteAsync(infoCommand, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), timeout, "Info command timeout", cancellationToken)
                    .ToResult("Not connected", Log))
                .OnSuccess(infoResponse => GetInfoValues(infoResponse)
                    .ToResult("failed to get info", Log))
                .OnFailure(() => Link.Disconnect(cancellationToken));

            return result;
        }

        /// <summary>
        /// Ports are handled one after another, because each Connect is awaited before the next
        /// port starts.
        /// </summary>
        public virtual async Task<Result> GetStatusesFromAllPorts(CancellationToken cancellationToken, int timeout)
        {
            var avaliablePorts = await Link.GetAvaliablePorts(cancellationToken);
            foreach (var port in avaliablePorts.Value)
            {
                Log.DebugFormat("Connecting to {0}", port);
                var deviceInfo = Connect(port, cancellationToken, timeout).OnSuccess(status =>
                    {
                        // Raised only for ports whose Connect succeeded; the link is then closed
                        // so the next port can be tried.
                        deviceDetectedEventHandler(this, new DeviceDetectedEventArgs(port, status));
                        Link.Disconnect(cancellationToken);
                    });
                await deviceInfo;
                Log.DebugFormat("Finished with {0}", port);
            }
            // Always Ok: a port that fails to connect is logged and skipped rather than reported.
            return Result.Ok();
        }

        /// <summary>
        /// OnBoth closes the link whether or not the device confirmed with
        /// "&lt;CFG_DISCONNECTED&gt;\r", so even a bad reply still leaves the link closed.
        /// </summary>
        public virtual async Task<Result> Disconnect(CancellationToken cancellationToken, int timeout = 2000)
        {
            var response = await Link.WriteAsync(new DisconnectCommand(), cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(t => Link.ReadAsync(t), timeout, "Connect command timeout", cancellationToken)
                    .ToResult("Failed to get connect response", Log))
                .Ensure(x => x.ResponseText.Contains("<CFG_DISCONNECTED>\r"), "Bad disconnect response")
                .OnBoth((a) => Link.Disconnect(cancellationToken));

            return response;
        }

        /// <summary>
        /// Reads the reply bytes as an InfoResponse. The result is a Maybe that the callers turn
        /// into a failure when it is empty.
        /// </summary>
        private Maybe<DeviceInfo> GetInfoValues(ResponseBase response)
        {
            return response.ToResult()
                .OnSuccess(responseDefault => new InfoResponse(responseDefault.Bytes))
                .Ensure(infoResponse => infoResponse != null, "Conversion failed")
                .OnSuccess(infoResponse => infoResponse.GetResponseValues());
        }

        /// <summary>
        /// Unlike Connect and GetStatuses, a failure here leaves the link open.
        /// </summary>
        public async Task<Result<List<ResponseValue>>> ReadConfiguration(CancellationToken cancellationToken, int timeout)
        {
            var result = await Link.WriteAsync(new ReadConfigurationCommand(), cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), timeout, "Read configuration timeout", cancellationToken).ToResult("Failed read configuration"))
                .OnSuccess(response => GetParameters(response).ToResult("Failed to get parameters"));

            return result;
        }

        /// <summary>
        /// Only a ResponseDefault reply is accepted; any other response type fails with "Corrupted
        /// response" before parsing.
        /// </summary>
        private Maybe<List<ResponseValue>> GetParameters(ResponseBase response)
        {
            return response.ToResult()
                .OnSuccess(resut => resut as ResponseDefault)
                .Ensure(responseDefault => responseDefault != null, "Corrupted response")
                .OnSuccess(responseDefault => new ReadConfigurationResponse(responseDefault.Bytes))
                .Ensure(readConfigurationResponse => readConfigurationResponse != null, "Conversion failed")
                .OnSuccess(readConfigurationResponse => readConfigurationResponse.GetResponseValues());
        }

        public virtual async Task<Result> StoreConfiguration(List<PropertyEntry> propertyEntries, CancellationToken cancellationToken, int timeout)
        {
            // Each entry becomes one (Id, Value) pair. SetParametersCommand.Create may spread the
            // pairs over several commands.
            var parameters = propertyEntries
                .Select(x => new SetParameter(x.Id, x.Value));

            foreach (var command in SetParametersCommand.Create(parameters))
            {
                // This read takes no timeout, only the cancellation token. The device must report
                // back exactly the number of parameters the command carried.
                var result = await Link.WriteAsync(command, cancellationToken)
                    .OnSuccess(() => Link.ReadAsync(cancellationToken)
                    .ToResult("Failed to get response"))
                    .OnSuccess(response => GetSetParametersValue(response))
                    .Ensure(paramCount => paramCount == command.ParameterCount, "Bad set parameters command response");

                // Returns the first failed batch at once, so the store command is never sent after
                // a partial write.
                if (result.IsFailure) return result;
            }
            // The store reply's first value must be 1. For example, a reply value of 0 gives "Save
            // command failed".
            var saveResut = await Link.WriteAsync(new StoreConfigurationCommand(), cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), timeout, "Timeout", cancellationToken).ToResult("Failed get responce"))
                .OnSuccess(response => GetStoreConfigurationValue(response))
                .Ensure(value => value == 1, "Save command failed");

            return saveResut;
        }

        /// <summary>
        /// The reply's first value is parsed as the number of parameters the device accepted. An
        /// empty value list gives a null first entry, and a value that is not a whole number gives
        /// a failed result.
        /// </summary>
        private Result<int> GetSetParametersValue(ResponseBase response)
        {
            return response.ToResult()
                 .OnSuccess(responseDefault => new SetParametersResponse(responseDefault.Bytes))
                 .Ensure(setParametersResponse => setParametersResponse != null, "Conversion failed")
                 .OnSuccess(setParametersResponse => setParametersResponse.GetResponseValues().ToResult("No response"))
                 .OnSuccess(responsevalues => responsevalues.FirstOrDefault().Value)
                 .Ensure(IsWholeNumber, "Bad response value")
                 .OnSuccess(value => int.Parse(value.ToString()));
        }

        /// <summary>
        /// Checks the value's string form: "12" passes, while "1.5" or "OK" fail and become "Bad
        /// response value".
        /// </summary>
        private static bool IsWholeNumber(object value) => int.TryParse(value.ToString(), out _);

        /// <summary>
        /// Parses the reply in the same way as GetSetParametersValue, but as a
        /// StoreConfigurationResponse; both callers treat 1 as success.
        /// </summary>
        private Result<int> GetStoreConfigurationValue(ResponseBase response)
        {
            return response.ToResult()
                 .OnSuccess(responseDefault => new StoreConfigurationResponse(responseDefault.Bytes))
                 .Ensure(storeConfigurationResponse => storeConfigurationResponse != null, "Conversion failed")
                 .OnSuccess(storeConfigurationResponse => storeConfigurationResponse.GetResponseValues().ToResult("No response"))
                 .OnSuccess(responsevalues => responsevalues.FirstOrDefault().Value)
                 .Ensure(IsWholeNumber, "Bad response value")
                 .OnSuccess(value => int.Parse(value.ToString()));
        }


        /// <summary>
        /// Uses a fixed 10000 timeout rather than a parameter. The reply must equal "sim_pin
        /// save:OK\r" exactly, not just contain it.
        /// </summary>
        public virtual async Task<Result> SetSimPin(string simNum, string pin, CancellationToken cancellationToken)
        {
            var command = new SetSimPinCommand(simNum, pin);
            var response = await Link.WriteAsync(command, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), 10000, "Timeout", cancellationToken).ToResult("Failed set simpin"))
                .Ensure(response => response.ResponseText == "sim_pin save:OK\r", "Reset failed");
            return response;
        }

        /// <summary>
        /// The reset reply must be exactly "&lt;DEFAULT_CFG_END&gt;\r". Only then is the store
        /// command sent, and its reply is read without a timeout and must parse to 1.
        /// </summary>
        public virtual async Task<Result> ResetToDefault(CancellationToken cancellationToken, int timeout)
        {
            var cmd = new ResetToDefaultCommand();
            var storeConfigurationCommand = new StoreConfigurationCommand();
            var result = await Link.WriteAsync(cmd, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => Link.ReadAsync(token), timeout, "Timeout", cancellationToken).ToResult("Failed reset to default"))
                .Ensure(response => response.ResponseText == "<DEFAULT_CFG_END>\r", "Reset failed")
                .OnSuccess(response => Link.WriteAsync(storeConfigurationCommand, cancellationToken))
                .OnSuccess(() => Link.ReadAsync(cancellationToken).ToResult("Failed get responce"))
                .OnSuccess(response => GetStoreConfigurationValue(response))
                .Ensure(value => value == 1, "Save command failed");

            return result;
        }


    }
}
