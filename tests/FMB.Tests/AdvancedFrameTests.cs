/*
 * Tests the advanced binary frames: a command from CommandFactory and replies built by hand, each
 * closed by a CRC-16. They check the frame layout, the acknowledgement counts and when a reply is
 * refused.
 */
using FMB.Core.Communication;
using FMB.Core.Communication.Commands.AdvancedCommands;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.Core.Helpers.Enums.AdvancedCommand;
using Xunit;

namespace FMB.Tests;

public class AdvancedFrameTests
{
    [Fact]
    public void CommandFactoryFramesTheCommandWithItsCrc()
    {
        var command = new CommandFactory().CreateCommand(CommandId.GetStatusData, [0xAA, 0xBB]).Value;

        var bytes = command.Bytes;
        Assert.Equal(new byte[] { 0x46, 0x4D, 0x42, 0x58 }, bytes[..4]);
        // After the protocol id and four more header bytes come two id bytes, then the payload
        // length 2 as 0x00 0x02, then the payload.
        Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x02, 0xAA, 0xBB }, bytes[8..14]);
        var crc = Crc16.ComputeChecksum(bytes[4..14]);
        // The checksum covers bytes 4 to 13, everything after the protocol id, and is appended
        // high byte first.
        Assert.Equal(new[] { (byte)(crc >> 8), (byte)crc }, bytes[14..]);
        Assert.Equal(ResponseId.StatusData, command.ExpectedResponseId);
    }

    private static byte[] Reply(ResponseId responseId, byte[] payload)
    {
        byte[] body = [0, 0, 0, 7, .. SerialPortWrapper.EndianBitConverter.GetBytes((ushort)responseId),
            .. SerialPortWrapper.EndianBitConverter.GetBytes((ushort)payload.Length), .. payload];
        return [.. "FMBX"u8.ToArray(), .. body, .. SerialPortWrapper.EndianBitConverter.GetBytes(Crc16.ComputeChecksum(body))];
    }

    [Fact]
    public void AnAcknowledgementCountsTheFramesThatFollow()
    {
        // The count is read big-endian from a one- or four-byte payload, so 0, 1, 0, 0 gives 1 ×
        // 65536 = 65536.
        var oneByte = new AdvancedResponse(Reply(ResponseId.Ack, [3]));
        var fourBytes = new AdvancedResponse(Reply(ResponseId.Ack, [0, 1, 0, 0]));

        Assert.True(oneByte.IsValid && AckResponse.TryParse(oneByte, out var few) && few == 3);
        Assert.True(AckResponse.TryParse(fourBytes, out var many) && many == 65536);
    }

    [Fact]
    public void AnotherReplyIdOrATruncatedFrameIsRefused()
    {
        var other = new AdvancedResponse(Reply(ResponseId.StatusData, [3]));
        // A one-byte reply is 4 + 4 + 2 + 2 + 1 + 2 = 15 bytes long, so cutting it to 13 drops the
        // whole CRC.
        var truncated = new AdvancedResponse(Reply(ResponseId.Ack, [3])[..13]);

        // A well-formed frame with another reply id is still not an acknowledgement.
        Assert.False(AckResponse.TryParse(other, out _));
        Assert.False(truncated.IsValid);
    }
}
