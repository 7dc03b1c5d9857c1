/*
 * Builds a carriage-return-terminated command from two keywords, encoded as ASCII, so any
 * non-ASCII character becomes '?'.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands.KeywordCommands;

internal sealed class ChangeKeywordCommand : ICommand
{
    public ChangeKeywordCommand(string oldKeyword, string keyword)
    {
        OldKeyword = oldKeyword;
        Keyword = keyword;
        // The new keyword comes first and the old one second in the text, the reverse of the
        // constructor's parameter order.
        Bytes = Encoding.ASCII.GetBytes($":sec_changekey:{Keyword},{OldKeyword}\r");
    }

    public string OldKeyword { get; }

    public string Keyword { get; }

    public byte[] Bytes { get; }
}
