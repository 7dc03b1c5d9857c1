/*
 * Runs the vehicle and security jobs against the Tracker object: trouble codes, CAN scans, TST100
 * locks, ICCID binding and the login id list. Most tests go through the executor. The lock test
 * uses a manager from ConnectManagerAsync and sends raw advanced requests, parsing the replies
 * with the same parsers the application uses. Each test changes a tracker flag or list between
 * calls to reach both success and error replies.
 */
using System.Text;
using Configurator.Shared.Functional;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Communication.Models;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Helpers.Enums;
using FmbDevice;
using Xunit;
using CommandId = FMB.Core.Helpers.Enums.AdvancedCommand.CommandId;

namespace FMB.Tests;

/// <summary>
/// Vehicle and security jobs: trouble codes, CAN scans, TST100 locks, SIM binding and login ids.
/// </summary>
public class VehicleJobTests : DeviceJobTests
{
    [Fact]
    public async Task TroubleCodesAreReadAndCleared()
    {
        await ConnectAsync();

        var read = await Executor.OnGetDtcData(None);
        // The DTC info parameter is read after the trouble codes are fetched, and again after they
        // are cleared, so the stored codes can be compared before and after.
        var codes = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.DtcInfo, None);
        var cleared = await Executor.OnClearDtcData(None);
        var after = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.DtcInfo, None);
        Tracker.ObdConnected = false;
        var noEcu = await Executor.OnGetDtcData(None);

        Assert.True(read.IsSuccess && cleared.IsSuccess);
        // The first four bytes of the payload are skipped, and the rest is the UTF-8 code list the
        // tracker holds.
        Assert.Equal("7E8:P0301,P0420;7E9:U0100", Encoding.UTF8.GetString(codes.Value.Payload[4..]));
        Assert.Empty(after.Value.Payload[4..]);
        // With OBD disconnected, the fetch fails with the device error message formatted with code
        // 2.
        Assert.Equal(string.Format(ResourcesLibrary.StaticLoc.GotErrorWithCodeFromDevice, 2), noEcu.Error);
    }

    [Fact]
    public async Task CanScanRunsAndProgramNumbersNeedTheLvCanAdapter()
    {
        await ConnectAsync();
        // The program numbers are requested before the LV-CAN flag is set, so the error reply is
        // covered first.
        var numbersWithoutAdapter = await Executor.OnGetLvCanProgramNumbers(None);
        Tracker.LvCanConnected = true;

        var scan = await Executor.OnScanCanData(None);
        var numbers = await Executor.OnGetLvCanProgramNumbers(None);

        Assert.Equal("CAN bus not connected", numbersWithoutAdapter.Error);
        Assert.True(scan.IsSuccess);
        Assert.Equal(new ushort[] { 246, 1127 }, numbers.Value);
    }

    /// <summary>
    /// TstLock cannot be built without WPF (its lock types hold a Visibility), so the lock frames
    /// are laid out here as ExecuteLockCommand lays them out, and read with its parser.
    /// </summary>
    [Fact]
    public async Task LocksConnectUnlockAndChangeTheirPassword()
    {
        var tstLock = new FmbTracker.Tst100Lock("A1B2C3D4E5F6", "secret1");
        Tracker.LocksInRange.Add(tstLock);
        var manager = await ConnectManagerAsync();
        // Sends one advanced request through the manager and, if it succeeds, reduces the reply to
        // a result with TstLockCommandsResponseParser. Errors reported by the lock come back as
        // the result's error text.
        Task<Result<int>> Lock(CommandId id, params byte[] payload) =>
            manager.ExecuteAdvancedRequest(id, payload, 0, null, None).OnSuccess(TstLockCommandsResponseParser.GetValue);

        // The payload is bytes 1 and 0 followed by the lock's 12-character id as UTF-8 bytes, and
        // it must match the id of the lock in range.
        var connected = await Lock(CommandId.ConnectToLock, [1, 0, .. "A1B2C3D4E5F6"u8]);
        var unlocked = await Lock(CommandId.UnlockLock, 1);
        // The payload is the current password followed by the new one. After this call the lock's
        // password is secret2, so the next call, which still gives secret1 as the current
        // password, gets "Invalid password".
        var changed = await Lock(CommandId.LockPasswordChange, [1, .. "secret1secret2"u8]);
        var wrongPassword = await Lock(CommandId.LockPasswordChange, [1, .. "secret1secret3"u8]);
        // No lock with this id was added to LocksInRange, so the connect fails with "Lock not
        // discovered".
        var unknown = await Lock(CommandId.ConnectToLock, [2, 0, .. "000000000001"u8]);
        var io = Values(await manager.ExecuteAdvancedRequest(CommandId.GetIoInfo, [], 0, null, None).OnSuccess(StatusDataResponse.GetValues));

        Assert.True(connected.IsSuccess && unlocked.IsSuccess && changed.IsSuccess);
        Assert.Equal(("Invalid password", "Lock not discovered"), (wrongPassword.Error, unknown.Error));
        Assert.Equal("secret2", tstLock.Password);
        // The IO info must show the entry keyed 52670 holding the Unlocked status byte, and the
        // entry keyed 52680 holding 90.
        Assert.Equal(new object[] { (byte)TstStatus.Unlocked, (byte)90 }, new[] { io[52670], io[52680] });
    }

    [Fact]
    public async Task IccidIsBoundWithTheActivationCodeAndUnlockedWithIt()
    {
        await ConnectAsync();

        var unbound = await Executor.GetIccidBindStatus(None);
        // A wrong activation code is tried before the right one, so the Failed return code is
        // covered before the bind succeeds.
        var wrongCode = await Executor.BindIccid("000000", None);
        var bound = await Executor.BindIccid(Tracker.ActivationCode, None);
        var status = await Executor.GetIccidBindStatus(None);
        // The tracker is forced into the Locked state, so the unlock call has something to undo. A
        // successful unlock puts the tracker back to Bind.
        Tracker.IccidBindStatus = IccidBindStatus.Locked;
        var unlocked = await Executor.UnlockIccid(Tracker.ActivationCode, None);

        Assert.Equal(IccidBindStatus.NotBind, IccidBindStatusResponseParser.GetValue(unbound.Value).Value);
        Assert.Equal(IccidBindReturnCode.Failed, IccidBindResponseParser.GetValue(wrongCode.Value).Value);
        Assert.Equal(IccidBindReturnCode.Success, IccidBindResponseParser.GetValue(bound.Value).Value);
        Assert.Equal(IccidBindStatus.Bind, IccidBindStatusResponseParser.GetValue(status.Value).Value);
        Assert.Equal(IccidUnlockReturnCode.Success, IccidUnlockResponseParser.GetValue(unlocked.Value).Value);
        Assert.Equal(IccidBindStatus.Bind, Tracker.IccidBindStatus);
    }

    [Fact]
    public async Task LoginListGivesEveryDriverId()
    {
        await ConnectAsync();
        // The list is read once while empty, and that read fails with the invalid-response error.
        // The three ids added afterwards must come back in the same order.
        var empty = await Executor.GetLoginIds(None);
        Tracker.LoginIds.AddRange([0x01000012AB34CD56, 0x0100001FFFFFFF01, 42]);

        var ids = await Executor.GetLoginIds(None);

        Assert.Equal("Error. LoginListIds response not valid.", empty.Error);
        Assert.Equal(Tracker.LoginIds, ids.Value);
    }
}
