/*
 * Checks the text protocol's parsers and request builder on their own, with no device. Replies are
 * built from ASCII text and parsed by InfoResponse and ReadConfigurationResponse, and
 * SetParametersCommand splits a long parameter list into several commands.
 */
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
    /// <summary>
    /// Turns a reply written as text, with "\r" ending each row, into the ASCII bytes a Response
    /// holds.
    /// </summary>
    private static Response Reply(string text) => new(Encoding.ASCII.GetBytes(text));

    [Fact]
    public void AnInfoReplyWithoutBothSimStatusesIsRefused()
    {
        // The reply has three rows but lacks the full pair of SIM statuses, so the parser returns
        // no value rather than a partial info.
        var info = InfoResponse.GetResponseValues(Reply("cfg_info:0:03.28.07\rcfg_info:2:FMB920\rcfg_info:5:WORKING\r"));

        Assert.True(info.HasNoValue);
    }

    [Fact]
    public void AConfigurationReplyMustCountItsOwnRows()
    {
        // The end marker's count, 2, matches the two rows. The value "a:b" comes back whole, so
        // only the first colon separates the id from its value.
        var whole = ReadConfigurationResponse.GetResponseValues(Reply("<CFG_START>\r101:1\r102:a:b\r<CFG_END>:2\r"));
        // Here the end marker still claims 2 rows but only one is present, so the whole reply is
        // rejected.
        var miscounted = ReadConfigurationResponse.GetResponseValues(Reply("<CFG_START>\r101:1\r<CFG_END>:2\r"));

        Assert.Equal(["101", "102"], whole.Value.Select(x => (string)x.Key));
        Assert.Equal("a:b", whole.Value[1].Value);
        Assert.True(miscounted.HasNoValue);
    }

    [Fact]
    public void ParametersAreWrittenInCommandsShorterThan1024Characters()
    {
        // One hundred entries of about 33 to 35 characters each, for example "1:" plus 30 x's plus
        // ";", come to about 3,400 characters. Every command must stay under 1024 bytes, so the
        // list has to be split into at least four commands.
        var parameters = Enumerable.Range(1, 100).Select(id => new SetParameter(id, new string('x', 30))).ToList();

        var commands = SetParametersCommand.Create(parameters).ToList();

        Assert.True(commands.Count > 1);
        Assert.All(commands, x => Assert.True(x.Bytes.Length < 1024));
        Assert.Equal(100, commands.Sum(x => x.ParameterCount));
        // The first command begins with the ":cfg_setparam:" prefix and separates entries with
        // ";", and the last command ends with "\r".
        Assert.StartsWith(":cfg_setparam:1:" + new string('x', 30) + ";2:", Encoding.ASCII.GetString(commands[0].Bytes));
        Assert.EndsWith("\r", Encoding.ASCII.GetString(commands[^1].Bytes));
    }
}
