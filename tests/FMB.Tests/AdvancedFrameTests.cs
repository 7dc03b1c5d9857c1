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
        Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x02, 0xAA, 0xBB }, bytes[8..14]);
        var crc = Crc16.ComputeChecksum(bytes[4..14]);
        Assert.Equal(new[] { (byte)(crc >> 8), (byte)crc }, bytes[14..]);
        Assert.Equal(ResponseId.StatusData, command.ExpectedResponseId);
    }
}
