using System.Text;
using FMB.Core.Communication.Commands.StoreConfiguration;
using FMB.Core.Communication.Responses;
using SerialPortWrapper;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The rules of the text protocol's replies and requests that the device jobs rest on.
/// </summary>
public class TextReplyTests
{
    private static Response Reply(string text) => new(Encoding.ASCII.GetBytes(text));

    [Fact]
    public void AnInfoReplyBecomesTheDeviceInfo()
    {
        var info = InfoResponse.GetResponseValues(Reply(
            "cfg_info:0:03.28.07\rcfg_info:1:03.28.07\rcfg_info:2:FMB920\rcfg_info:3:352093081234567\rcfg_info:4:2\r" +
            "cfg_info:5:WORKING\rcfg_info:6:NEED PIN\rcfg_info:8:1\rcfg_info:11:4\r"));

        Assert.Equal(new Version(3, 28, 7), info.Value.FirmwareVersion);
        Assert.Equal(("FMB920", "352093081234567", 2), (info.Value.HwVersion, info.Value.Imei, info.Value.ActiveSim));
        Assert.Equal(("WORKING", "NEED PIN"), (info.Value.Sim1Status, info.Value.Sim2Status));
        Assert.True(info.Value.KeywordSupported && info.Value.Authorized);
        Assert.Equal(4, info.Value.SpecId);
    }

    [Fact]
    public void AnInfoReplyWithoutBothSimStatusesIsRefused()
    {
        var info = InfoResponse.GetResponseValues(Reply("cfg_info:0:03.28.07\rcfg_info:2:FMB920\rcfg_info:5:WORKING\r"));

        Assert.True(info.HasNoValue);
    }

    [Fact]
    public void AConfigurationReplyMustCountItsOwnRows()
    {
        var whole = ReadConfigurationResponse.GetResponseValues(Reply("<CFG_START>\r101:1\r102:a:b\r<CFG_END>:2\r"));
        var miscounted = ReadConfigurationResponse.GetResponseValues(Reply("<CFG_START>\r101:1\r<CFG_END>:2\r"));

        Assert.Equal(["101", "102"], whole.Value.Select(x => (string)x.Key));
        Assert.Equal("a:b", whole.Value[1].Value);
        Assert.True(miscounted.HasNoValue);
    }

    [Fact]
    public void ParametersAreWrittenInCommandsShorterThan1024Characters()
    {
        var parameters = Enumerable.Range(1, 100).Select(id => new SetParameter(id, new string('x', 30))).ToList();

        var commands = SetParametersCommand.Create(parameters).ToList();

        Assert.True(commands.Count > 1);
        Assert.All(commands, x => Assert.True(x.Bytes.Length < 1024));
        Assert.Equal(100, commands.Sum(x => x.ParameterCount));
        Assert.StartsWith(":cfg_setparam:1:" + new string('x', 30) + ";2:", Encoding.ASCII.GetString(commands[0].Bytes));
        Assert.EndsWith("\r", Encoding.ASCII.GetString(commands[^1].Bytes));
    }
}
