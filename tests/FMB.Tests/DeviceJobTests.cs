using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Communication.ConnectionManagers;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.ResponseParsers;
using FMB.Core.Communication.ResponseValidators;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Device;
using FmbDevice;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Device jobs through the program's CommandExecutor over the tracker stand-in, connected and with
/// its statuses read as after connecting, so its advanced commands are available.
/// </summary>
public abstract class DeviceJobTests
{
    protected const string Port = "COM7";
    protected static readonly CancellationToken None = CancellationToken.None;

    protected DeviceJobTests()
    {
        Line = new NoisyLine(Tracker);
        Executor = new CommandExecutor(CurrentDevice, LogInListHandler)
        {
            CreateLink = _ => Line
        };
    }

    protected static ILogInListResponseHandler LogInListHandler { get; } =
        new LogInListResponseHandler(new LogInListResponseValidator(), new LogInListResponseParser());

    protected FmbTracker Tracker { get; } = new(Port);

    protected CurrentDevice CurrentDevice { get; } = new();

    protected CommandExecutor Executor { get; }

    protected NoisyLine Line { get; }

    protected async Task ConnectAsync()
    {
        var info = await Executor.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, None);
        CurrentDevice.InitializeOnline(ConnectedDevice.Create(Port, ConnectionType.Serial, info.Value, null));
        Assert.True((await Executor.OnConnectAsyncCommand(None)).IsSuccess);
    }

    /// <summary>
    /// The program's connection manager alone, for jobs whose executor path needs WPF at run time
    /// (progress messages, the lock models).
    /// </summary>
    protected async Task<ConnectionManager> ConnectManagerAsync()
    {
        var manager = new ConnectionManager(Line, LogInListHandler);
        Assert.True((await manager.Connect(Port, None)).IsSuccess);
        manager.UpdateProtocolVersion(new Version(0, 1));
        return manager;
    }

    /// <summary>
    /// Status values by id.
    /// </summary>
    protected static Dictionary<uint, object> Values(Result<List<ResponseValue>> statuses) =>
        statuses.Value.ToDictionary(x => (uint)x.Key, x => ((StatusData)x.Value).ConvertedValue);

    /// <summary>
    /// The cable between program and tracker: a frame the tracker sends can arrive with one bit
    /// wrong, or not at all.
    /// </summary>
    protected sealed class NoisyLine(ILink tracker) : ILink
    {
        private int _framesToGo;
        private bool _lose;
        private bool _restNext;

        /// <summary>
        /// Spoils the frame-th frame from now (1 is the next one).
        /// </summary>
        public void Spoil(int frame, bool lose = false) => (_framesToGo, _lose) = (frame, lose);

        public Task<Result> Connect(string portName, CancellationToken cancellationToken) => tracker.Connect(portName, cancellationToken);

        public Task<Result> Disconnect(CancellationToken cancellationToken) => tracker.Disconnect(cancellationToken);

        public Task<Result> WriteAsync(ICommand command, CancellationToken cancellationToken) => tracker.WriteAsync(command, cancellationToken);

        public Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken) => tracker.ReadAsync(cancellationToken);

        public Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, byte[] terminators) =>
            tracker.ReadAsync(cancellationToken, terminators);

        /// <summary>
        /// Frames are read as a header, then the rest; only headers count.
        /// </summary>
        public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, int count)
        {
            var read = await tracker.ReadAsync(cancellationToken, count);
            _restNext = !_restNext;
            if (!_restNext || _framesToGo == 0 || --_framesToGo > 0)
            {
                return read;
            }

            if (_lose)
            {
                await tracker.ReadAsync(cancellationToken, EndianBitConverter.ToUInt16(read.Value.Bytes, 10) + 2);
                return await tracker.ReadAsync(cancellationToken, count);
            }

            // The request id, which the CRC covers.
            read.Value.Bytes[7] ^= 1;
            return read;
        }
    }
}
