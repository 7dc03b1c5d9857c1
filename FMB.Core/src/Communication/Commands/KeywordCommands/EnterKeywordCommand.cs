/*
 * Wraps a keyword into a carriage-return-terminated command, formatted with the invariant culture
 * and encoded as ASCII, so non-ASCII characters become '?'.
 */
using SerialPortWrapper;
using System.Globalization;
using System.Text;

namespace FMB.Core.Communication.Commands.KeywordCommands;

internal sealed class EnterKeywordCommand : ICommand
{
    public EnterKeywordCommand(string keyword)
    {
        Keyword = keyword;
        Bytes = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, ":sec_login:{0}\r", keyword));
    }

    public string Keyword { get; }

    public byte[] Bytes { get; }
}
