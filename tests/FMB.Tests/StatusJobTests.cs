using FMB.Core.Communication.Models;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.Helpers.Enums;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using ResourcesLibrary;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Statuses, counter resets, DOUTs, sensor ids, the TSM check, SD card formatting, single parameters
/// and custom commands.
/// </summary>
public class StatusJobTests : DeviceJobTests
{
    [Fact]
    public async Task StatusesComeFromTheTrackerAndResetsZeroTheCounters()
    {
        // The status with id 773 reports this value, as the first assertion checks.
        Tracker.ExternalVoltage = 11900;
        await ConnectAsync();

        var before = Values(await Executor.OnGetInternalStatus(None));
        var resets = new[]
        {
            await Executor.OnResetSentSms(None), await Executor.OnResetReceivedSms(None),
            await Executor.OnResetSentData(None), await Executor.OnResetReceivedData(None)
        };
        var after = Values(await Executor.OnGetInternalStatus(None));

        Assert.Equal(11900u, before[773]);
        Assert.All(resets, x => Assert.True(x.IsSuccess));
        // Elements are compared as boxed objects, so each id's value must have the same type as
        // expected: 32-bit unsigned for the first two and 64-bit unsigned for the last two.
        Assert.Equal(new object[] { 0u, 0u, 0UL, 0UL }, new[] { after[546], after[547], after[544], after[545] });
    }

    [Fact]
    public async Task DoutsAreSwitchedOnAndOff()
    {
        await ConnectAsync();

        // Outputs 0, 2 and 3 are switched on, then 3 off again. That leaves 0 on, 1 never touched,
        // 2 on and 3 off, as the expected array shows.
        var toggled = new[]
        {
            await Executor.ToggleOnDout(0, None), await Executor.ToggleOnDout(2, None),
            await Executor.ToggleOnDout(3, None), await Executor.ToggleOffDout(3, None)
        };

        Assert.All(toggled, x => Assert.True(x.IsSuccess));
        Assert.Equal(new[] { true, false, true, false }, Tracker.Douts);
    }

    [Fact]
    public async Task SensorIdsListEveryLlsAndDallasSensor()
    {
        // Sensor 4 is given the value 2000, which is 0x07D0.
        Tracker.LlsSensors[4] = 2000;
        await ConnectAsync();

        var lls = await Executor.GetSenorsIds(SensorType.Lls, None);
        var dallas = await Executor.GetSenorsIds(SensorType.Dallas, None);

        // The last three bytes are the sensor index followed by its value high byte first: 4, then
        // 0x07 and 0xD0 for 2000.
        Assert.Equal(new byte[] { 4, 0x07, 0xD0 }, lls.Value[^3..]);
        // The Dallas reply is read in 8-byte chunks, each decoded as one 64-bit sensor id in the
        // tracker's order.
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
        // Once the modem stops answering, the device's error code 1 is formatted into the
        // program's error text.
        Assert.Equal(string.Format(StaticLoc.GotErrorWithCodeFromDevice, 1), disconnected.Error);
    }

    [Fact]
    public async Task FormattingEmptiesTheSdCard()
    {
        Tracker.Store("/sd/a.bin", new byte[100]);
        Tracker.Store("/sd/b.bin", new byte[50]);
        Tracker.Store("/cert/root.crt", [1]);
        await ConnectAsync();

        var formatted = await Executor.OnFormatMicroSd(None);

        Assert.True(formatted.IsSuccess);
        // Formatting removes both files under /sd and leaves /cert/root.crt in place.
        Assert.Equal(new[] { "/cert/root.crt" }, Tracker.Files.Keys);
    }

    [Fact]
    public async Task ASingleParameterIsReadByItsId()
    {
        await ConnectAsync();

        var features = await Executor.GetSingleParameterDataAsync(DeviceStatusParameterId.StatusProtocolFeatures, None);

        Assert.Equal((long)Tracker.Features, SingleParameterDataResponseParser.GetValue(features.Value).Value);
    }

    [Fact]
    public async Task CustomCommandResetsTheSpecIdAndChecksTheReplyId()
    {
        // The spec id starts at 5, so reading 1 after the reset shows the reset took effect.
        Tracker.SpecId = 5;
        await ConnectAsync();

        var reset = await Executor.OnExecuteDynamicCommand(None, new StatusTransferArgs
        {
            RequestId = CommandId.ResetSpecId, ResponseAckId = ResponseId.ResetSpecId, PayloadBytes = []
        });
        var info = await Executor.OnGetDeviceInfo(None);
        // The request is a TSM check, but the reply id expected is ResetSpecId, so the mismatch
        // must be reported.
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
        // The next frame header has one bit of its request id flipped, which the CRC covers. Only
        // that one frame is spoiled, so the second call below succeeds.
        Line.Spoil(1);

        var status = await Executor.GetIccidBindStatus(None);

        Assert.Equal("Invalid response", status.Error);
        Assert.True((await Executor.GetIccidBindStatus(None)).IsSuccess);
    }
}
