using FMB.Core;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.ResponseParsers;
using FMB.Core.Communication.ResponseValidators;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.Helpers;
using FmbDevice;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The device jobs of the text protocol, from the program's CommandExecutor down to the tracker
/// stand-in and back.
/// </summary>
public class TextProtocolJobTests
{
    private const string Port = "COM7";
    private readonly FmbTracker _tracker = new(Port);
    private readonly CurrentDevice _currentDevice = new();
    private readonly CommandExecutor _executor;

    public TextProtocolJobTests()
    {
        _executor = new CommandExecutor(_currentDevice,
            new LogInListResponseHandler(new LogInListResponseValidator(), new LogInListResponseParser()))
        {
            CreateLink = _ => _tracker
        };
    }

    private async Task ConnectAsync()
    {
        var info = await _executor.OnGetDeviceInfoFromPort(Port, ConnectionType.Serial, CancellationToken.None);
        _currentDevice.InitializeOnline(ConnectedDevice.Create(Port, ConnectionType.Serial, info.Value, null));
        Assert.True((await _executor.OnConnectAsyncCommand(CancellationToken.None)).IsSuccess);
    }

    [Fact]
    public async Task ConnectReadsTheDeviceInfoAndItsStatusProtocol()
    {
        _tracker.Imei = "350000000000042";

        await ConnectAsync();

        Assert.Equal("350000000000042", _currentDevice.Imei);
        Assert.Equal(new Version(3, 28, 7), _currentDevice.FirmwareVersion);
        Assert.Equal("FMB920", _currentDevice.HardwareVersion.Header);
        Assert.Equal(SimStatus.Working, _currentDevice.Sim1Status);
        Assert.Equal(SimStatus.Absent, _currentDevice.Sim2Status);
        Assert.Equal(new Version(0, 1), _currentDevice.ProtocolVersion);
        Assert.True(_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.Maintenance));
        Assert.True(_currentDevice.StatusesReceived);
        Assert.True(_tracker.InConfigurationMode);
    }

    [Fact]
    public async Task ReadConfigurationGivesEveryParameter()
    {
        await ConnectAsync();

        var parameters = await _executor.OnReadConfigurationAsyncCommand(CancellationToken.None);

        var values = parameters.Value.ToDictionary(x => Convert.ToInt32(x.Key), x => (string)x.Value);
        Assert.Equal(_tracker.Parameters, values);
        Assert.Equal("pool.ntp.org", values[1011]);
    }

    [Fact]
    public async Task WrittenParametersAreSavedAndReadBack()
    {
        await ConnectAsync();

        var stored = await _executor.OnStoreConfigurationAsyncCommand(
            new Dictionary<int, object> { { 1000, 2 }, { 1011, "time.example" }, { 10000, 600 } }, CancellationToken.None);
        var parameters = await _executor.OnReadConfigurationAsyncCommand(CancellationToken.None);

        Assert.True(stored.IsSuccess);
        Assert.Equal("time.example", _tracker.StoredParameters[1011]);
        var values = parameters.Value.ToDictionary(x => Convert.ToInt32(x.Key), x => (string)x.Value);
        Assert.Equal(("2", "time.example", "600"), (values[1000], values[1011], values[10000]));
    }

    [Fact]
    public async Task ResetToDefaultRestoresAndSavesTheFactoryConfiguration()
    {
        await ConnectAsync();
        await _executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1000, 3 }, { 2005, 8080 } }, CancellationToken.None);

        var reset = await _executor.OnResetToDefaultAsyncCommand(CancellationToken.None);

        Assert.True(reset.IsSuccess);
        Assert.Equal(_tracker.DefaultParameters, _tracker.StoredParameters);
    }

    [Fact]
    public async Task RebootRestartsTheDeviceAndClosesTheConnection()
    {
        await ConnectAsync();
        await _executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1012, 5 } }, CancellationToken.None);

        var reboot = await _executor.OnRebootAsyncCommand(CancellationToken.None);

        Assert.True(reboot.IsSuccess);
        Assert.Equal(1, _tracker.Reboots);
        Assert.False(_tracker.InConfigurationMode);
        Assert.True((await _executor.OnReadConfigurationAsyncCommand(CancellationToken.None)).IsFailure);
    }

    [Fact]
    public async Task DisconnectLeavesConfigurationMode()
    {
        await ConnectAsync();

        var disconnected = await _executor.OnDisconnectAsyncCommand(CancellationToken.None);

        Assert.True(disconnected.IsSuccess);
        Assert.False(_tracker.InConfigurationMode);
    }

    [Fact]
    public async Task KeywordIsSetCheckedChangedAndRemoved()
    {
        await ConnectAsync();

        var set = await _executor.SetKeyword("secret1", "secret1", CancellationToken.None);
        var status = await _executor.GetKeywordStatus(CancellationToken.None);
        var wrong = await _executor.EnterKeyword("guess", CancellationToken.None);
        var right = await _executor.EnterKeyword("secret1", CancellationToken.None);
        var changed = await _executor.ChangeKeyword("secret1", "secret2", CancellationToken.None);
        var removed = await _executor.RemoveKeyword(CancellationToken.None);

        Assert.True(set.Value.ResultSuccess && set.Value.IsSecured);
        Assert.True(status.Value.IsSecured);
        Assert.False(wrong.Value.ResultSuccess || wrong.Value.IsAuthorized);
        Assert.Equal(2, wrong.Value.RetryLeft);
        Assert.True(right.Value.IsAuthorized);
        Assert.True(changed.Value.ResultSuccess);
        Assert.True(removed.Value.ResultSuccess && !removed.Value.IsSecured);
    }

    [Fact]
    public async Task SimPinIsRefusedWhenWrongAndAcceptedWhenRight()
    {
        _tracker.PinEnabled = true;
        await ConnectAsync();
        Assert.Equal(SimStatus.PinNeed, _currentDevice.Sim1Status);

        var wrong = await _executor.OnSimPinOperationAsyncCommand(SimPinOperationCode.EnterPin, "0000", "", CancellationToken.None);
        var right = await _executor.OnSimPinOperationAsyncCommand(SimPinOperationCode.EnterPin, "1234", "", CancellationToken.None);
        var info = await _executor.OnGetDeviceInfo(CancellationToken.None);

        Assert.False(wrong.Value.Success);
        Assert.True(right.Value.Success);
        Assert.Equal("WORKING", info.Value.Sim1Status);
    }

    [Fact]
    public async Task APortWithoutADeviceIsNotConnected()
    {
        var info = await _executor.OnGetDeviceInfoFromPort("COM9", ConnectionType.Serial, CancellationToken.None);

        Assert.True(info.IsFailure);
        Assert.False(_tracker.InConfigurationMode);
    }

    [Fact]
    public async Task WritingToAProtectedConfigurationFailsOnTheParameterCount()
    {
        await ConnectAsync();
        await _executor.SetKeyword("secret1", "secret1", CancellationToken.None);
        await _executor.OnDisconnectAsyncCommand(CancellationToken.None);
        await ConnectAsync();

        var stored = await _executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1000, 1 } }, CancellationToken.None);

        Assert.Equal("Bad set parameters command response", stored.Error);
        Assert.Equal("0", _tracker.Parameters[1000]);
    }
}
