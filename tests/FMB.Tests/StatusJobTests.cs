using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers;
using System.Text;
using FMB.Core.Communication.Models;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Factory;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using ResourcesLibrary;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Status screens, counter resets, DOUTs, sensor ids, the TSM check, single parameters and custom
/// commands.
/// </summary>
public class StatusJobTests : DeviceJobTests
{
    [Fact]
    public async Task StatusesComeFromTheTrackerAndResetsZeroTheCounters()
    {
        (Tracker.GpsSatellites, Tracker.GlonassSatellites, Tracker.GalileoSatellites, Tracker.ExternalVoltage) = (2, 1, 0, 11900);
        await ConnectAsync();

        var before = Values(await Executor.OnGetInternalStatus(None));
        var resets = new[]
        {
            await Executor.OnResetSentSms(None), await Executor.OnResetReceivedSms(None),
            await Executor.OnResetSentData(None), await Executor.OnResetReceivedData(None)
        };
        var after = Values(await Executor.OnGetInternalStatus(None));

        Assert.Equal(new object[] { (byte)0, (byte)3, (byte)2, 11900u }, new[] { before[256], before[259], before[260], before[773] });
        Assert.Equal(new object[] { 3u, 5u, 48213UL }, new[] { before[546], before[547], before[544] });
        Assert.All(resets, x => Assert.True(x.IsSuccess));
        Assert.Equal(new object[] { 0u, 0u, 0UL, 0UL }, new[] { after[546], after[547], after[544], after[545] });
        Assert.Equal(before[541], after[541]);
    }

    [Fact]
    public async Task IoVehicleAndExtendedStatusesFollowTheConnectedBuses()
    {
        (Tracker.ObdConnected, Tracker.LvCanConnected, Tracker.FmsConnected, Tracker.EngineRpm) = (false, true, true, 1400);
        await ConnectAsync();

        var io = Values(await Executor.OnGetIoStatus(None));
        var obd = await Executor.OnGetObdStatus(None);
        var lvCan = Values(await Executor.OnGetLvcanStatus(None));
        var extended = Values(await Executor.OnGetExtendedStatusGroup(ExtendedStatusDataGroups.Data, None));

        Assert.Equal(new object[] { (ushort)1520, (ushort)830 }, new[] { io[201], io[203] });
        Assert.Equal(new[] { -61, -78 }, new BeaconParser().Parse((byte[])io[385]).Select(x => x.Rssi));
        Assert.Empty(obd.Value);
        Assert.Equal(new object[] { (ushort)1400, (ushort)1400 }, new[] { lvCan[85], extended[1028] });
        Assert.Equal("LT12345678901234", extended[1056]);
    }

    [Fact]
    public async Task DoutsToggleAndTheOutputListShowsThem()
    {
        await ConnectAsync();

        var toggled = new[]
        {
            await Executor.ToggleOnDout(0, None), await Executor.ToggleOnDout(2, None),
            await Executor.ToggleOnDout(3, None), await Executor.ToggleOffDout(3, None)
        };
        var douts = new DoutsMapper().Map((await Executor.OnGetIoStatus(None)).Value, dynamicDoutsSupported: true);

        Assert.All(toggled, x => Assert.True(x.IsSuccess));
        Assert.Equal(new[] { DoutState.ON, DoutState.OFF, DoutState.ON, DoutState.OFF }, douts.Select(x => x.State));
        Assert.Equal(new[] { true, false, true, false }, Tracker.Douts);
    }

    [Fact]
    public async Task SensorIdsListEveryLlsAndDallasSensor()
    {
        Tracker.LlsSensors[4] = 2000;
        await ConnectAsync();

        var lls = await Executor.GetSenorsIds(SensorType.Lls, None);
        var dallas = await Executor.GetSenorsIds(SensorType.Dallas, None);

        Assert.Equal(new byte[] { 1, 0x05, 0xF0, 2, 0x03, 0x3E, 4, 0x07, 0xD0 }, lls.Value);
        Assert.Equal(Tracker.DallasSensors, dallas.Value.Chunk(8).Select(x => EndianBitConverter.ToUInt64(x, 0)));
    }

    [Fact]
    public async Task TsmCheckSucceedsOnlyWhileTheModemAnswers()
    {
        await ConnectAsync();

        var connected = await Executor.OnCheckTsmConnection(None);
        Tracker.TsmConnected = false;
        var disconnected = await Executor.OnCheckTsmConnection(None);

        Assert.True(connected.IsSuccess);
        Assert.Equal(string.Format(StaticLoc.GotErrorWithCodeFromDevice, 1), disconnected.Error);
    }

    [Fact]
    public async Task FormattingEmptiesTheSdCardAndNeedsOne()
    {
        Tracker.Store("/sd/a.bin", new byte[100]);
        Tracker.Store("/sd/b.bin", new byte[50]);
        Tracker.Store("/cert/root.crt", [1]);
        await ConnectAsync();

        var formatted = await Executor.OnFormatMicroSd(None);
        var free = Values(await Executor.OnGetInternalStatus(None))[778];
        Tracker.SdCard = false;
        var withoutCard = await Executor.OnFormatMicroSd(None);

        Assert.True(formatted.IsSuccess);
        Assert.Equal(new[] { "/cert/root.crt" }, Tracker.Files.Keys);
        Assert.Equal(Tracker.SdCardSize, free);
        Assert.Equal(string.Format(StaticLoc.GotErrorWithCodeFromDevice, 1), withoutCard.Error);
    }

    [Fact]
    public async Task SingleParametersGiveFeaturesFlagsDtcStatusAndCanFile()
    {
        Tracker.ObdConnected = false;
        Tracker.Store(Tracker.CanFilePath, "Volvo/FH/2013/2020\n"u8.ToArray());
        await ConnectAsync();
        await Executor.OnGetDtcData(None);

        var features = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.StatusProtocolFeatures, None);
        var din9 = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.DIN9, None);
        var dtcStatus = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.DtcStatus, None);
        var canFile = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.LVCAN_READ, None);

        Assert.Equal((long)Tracker.Features, SingleParameterDataResponseParser.GetValue(features.Value).Value);
        Assert.True(BoolValueParser.Parse(din9.Value).Value);
        Assert.Equal((int)FmcanDtcLastAttemptStatus.NoDataFromEcu, EndianBitConverter.ToInt32(dtcStatus.Value.Payload, 3));
        Assert.Equal("Volvo", FileInformation.Parse(0, Encoding.ASCII.GetString(canFile.Value.Payload[5..])).Make);
    }

    [Fact]
    public async Task CustomCommandResetsTheSpecIdAndChecksTheReplyId()
    {
        Tracker.SpecId = 5;
        await ConnectAsync();

        var reset = await Executor.OnExecuteDynamicCommand(None, new StatusTransferArgs
        {
            RequestId = CommandId.ResetSpecId, ResponseAckId = ResponseId.ResetSpecId, PayloadBytes = []
        });
        var info = await Executor.OnGetDeviceInfo(None);
        var wrongReply = await Executor.OnExecuteDynamicCommand(None, new StatusTransferArgs
        {
            RequestId = CommandId.CheckTsmConnection, ResponseAckId = ResponseId.ResetSpecId
        });

        Assert.Equal("", reset.Value);
        Assert.Equal(1, info.Value.SpecId);
        Assert.Equal("Unexpected response CheckTsmConnectionAck, expected ResetSpecId", wrongReply.Error);
    }

    [Fact]
    public async Task AFrameWithABadCrcIsRefused()
    {
        await ConnectAsync();
        Line.Spoil(1);

        var status = await Executor.GetIccidBindStatus(None);

        Assert.Equal("Invalid response", status.Error);
        Assert.True((await Executor.GetIccidBindStatus(None)).IsSuccess);
    }
}
