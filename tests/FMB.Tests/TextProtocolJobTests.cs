/*
 * Runs the executor's device jobs over the text protocol against the Tracker object: connecting,
 * reading, storing and resetting configuration, rebooting, disconnecting, keywords and SIM PIN.
 * Tracker, Executor, CurrentDevice, ConnectAsync and None come from DeviceJobTests. Each test
 * first arranges the tracker's state, connects, then checks both the executor's results and what
 * the tracker recorded.
 */
using FMB.Core.Conventions;
using FMB.Core.Helpers;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The device jobs of the text protocol, from the program's CommandExecutor down to the tracker
/// stand-in and back.
/// </summary>
public class TextProtocolJobTests : DeviceJobTests
{
    [Fact]
    public async Task ConnectReadsTheDeviceInfoAndItsStatusProtocol()
    {
        // The IMEI is set before connecting because the connect job reads it from the tracker, and
        // the first assert expects the same value back.
        Tracker.Imei = "350000000000042";

        await ConnectAsync();

        Assert.Equal("350000000000042", CurrentDevice.Imei);
        Assert.Equal(new Version(3, 28, 7), CurrentDevice.FirmwareVersion);
        Assert.Equal("FMB920", CurrentDevice.HardwareVersion.Header);
        Assert.Equal(SimStatus.Working, CurrentDevice.Sim1Status);
        Assert.Equal(SimStatus.Absent, CurrentDevice.Sim2Status);
        Assert.Equal(new Version(0, 1), CurrentDevice.ProtocolVersion);
        Assert.True(CurrentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.Maintenance));
        Assert.True(CurrentDevice.TetraFeatures.HasFeature(TetraFeatureBits.VehicleConf));
        Assert.True(CurrentDevice.StatusesReceived);
        Assert.True(Tracker.InConfigurationMode);
    }

    [Fact]
    public async Task ReadConfigurationGivesEveryParameter()
    {
        await ConnectAsync();

        var parameters = await Executor.OnReadConfigurationAsyncCommand(None);

        // The executor returns keys and values as objects, so keys become ints and values strings
        // before the dictionary is compared by content with the tracker's own parameter table.
        var values = parameters.Value.ToDictionary(x => Convert.ToInt32(x.Key), x => (string)x.Value);
        Assert.Equal(Tracker.Parameters, values);
    }

    [Fact]
    public async Task ResetToDefaultRestoresAndSavesTheFactoryConfiguration()
    {
        await ConnectAsync();
        // Two parameters are stored first so that the stored configuration differs from the
        // defaults; otherwise the reset would pass without changing anything.
        await Executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1000, 3 }, { 2005, 8080 } }, None);

        var reset = await Executor.OnResetToDefaultAsyncCommand(None);

        Assert.True(reset.IsSuccess);
        // The reset counts only if the tracker's stored parameters end up equal to its defaults,
        // which covers the factory restore and the save together.
        Assert.Equal(Tracker.DefaultParameters, Tracker.StoredParameters);
    }

    [Fact]
    public async Task RebootRestartsTheDeviceAndClosesTheConnection()
    {
        await ConnectAsync();
        // A value is stored before the reboot so that the reboot happens during a session that has
        // written configuration.
        await Executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1012, 5 } }, None);

        var reboot = await Executor.OnRebootAsyncCommand(None);

        Assert.True(reboot.IsSuccess);
        // Exactly one reboot must reach the tracker, and it must leave configuration mode.
        Assert.Equal(1, Tracker.Reboots);
        Assert.False(Tracker.InConfigurationMode);
        // Once the reboot has closed the connection, a further read must fail rather than reuse
        // the old session.
        Assert.True((await Executor.OnReadConfigurationAsyncCommand(None)).IsFailure);
    }

    [Fact]
    public async Task DisconnectLeavesConfigurationMode()
    {
        await ConnectAsync();

        var disconnected = await Executor.OnDisconnectAsyncCommand(None);

        Assert.True(disconnected.IsSuccess);
        Assert.False(Tracker.InConfigurationMode);
    }

    [Fact]
    public async Task KeywordIsSetCheckedChangedAndRemoved()
    {
        await ConnectAsync();

        // The same keyword is passed twice, and the reply must report both success and a secured
        // device.
        var set = await Executor.SetKeyword("secret1", "secret1", None);
        var status = await Executor.GetKeywordStatus(None);
        // A wrong keyword is entered before the right one so the retry counter can be checked:
        // after one wrong attempt the tracker reports 2 retries left.
        var wrong = await Executor.EnterKeyword("guess", None);
        var right = await Executor.EnterKeyword("secret1", None);
        var changed = await Executor.ChangeKeyword("secret1", "secret2", None);
        // RemoveKeyword takes no keyword and is called after the change, and the reply must report
        // the device as no longer secured.
        var removed = await Executor.RemoveKeyword(None);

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
        // The PIN requirement is switched on before connecting, so the connect job reports SIM 1
        // as PinNeed.
        Tracker.PinEnabled = true;
        await ConnectAsync();
        Assert.Equal(SimStatus.PinNeed, CurrentDevice.Sim1Status);

        // The tracker refuses "0000" and accepts "1234". The empty third argument is passed
        // unchanged for both attempts.
        var wrong = await Executor.OnSimPinOperationAsyncCommand(SimPinOperationCode.EnterPin, "0000", "", None);
        var right = await Executor.OnSimPinOperationAsyncCommand(SimPinOperationCode.EnterPin, "1234", "", None);
        var info = await Executor.OnGetDeviceInfo(None);

        Assert.False(wrong.Value.Success);
        Assert.True(right.Value.Success);
        // After the PIN is accepted, the device info reports SIM 1 as the text "WORKING", and the
        // active SIM lock is reported as enabled.
        Assert.Equal("WORKING", info.Value.Sim1Status);
        Assert.True(info.Value.ActiveSimLockEnabled);
    }

    [Fact]
    public async Task APortWithoutADeviceIsNotConnected()
    {
        // No device answers on COM9, so getting the info fails and the tracker never enters
        // configuration mode.
        var info = await Executor.OnGetDeviceInfoFromPort("COM9", ConnectionType.Serial, None);

        Assert.True(info.IsFailure);
        Assert.False(Tracker.InConfigurationMode);
    }

    [Fact]
    public async Task WritingToAProtectedConfigurationFailsOnTheParameterCount()
    {
        // The keyword is set, then the session is closed and reopened without entering the
        // keyword, so the new session works against a protected configuration.
        await ConnectAsync();
        await Executor.SetKeyword("secret1", "secret1", None);
        await Executor.OnDisconnectAsyncCommand(None);
        await ConnectAsync();

        var stored = await Executor.OnStoreConfigurationAsyncCommand(new Dictionary<int, object> { { 1000, 1 } }, None);

        // The write is refused with the error about the set-parameters response, and parameter
        // 1000 keeps its "0" on the tracker.
        Assert.Equal("Bad set parameters command response", stored.Error);
        Assert.Equal("0", Tracker.Parameters[1000]);
    }
}
