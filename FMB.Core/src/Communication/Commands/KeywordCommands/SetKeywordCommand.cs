/*
 * Encodes the keyword and its repeat as ":sec_setkey:<keyword>,<repeat>\r" once, at construction.
 * Encoding.ASCII turns any non-ASCII character into '?', and both strings stay readable through
 * the properties.
 */
namespace FMB.Core.Communication.Commands.KeywordCommands;

internal class SetKeywordCommand : SerialPortWrapper.ICommand
{
    public SetKeywordCommand(string keyword, string keywordRepeat)
    {
        Keyword = keyword;
        KeywordRepeat = keywordRepeat;
        Bytes = System.Text.Encoding.ASCII.GetBytes($":sec_setkey:{keyword},{keywordRepeat}\r");
    }

    public string Keyword { get; }

    public string KeywordRepeat { get; }

    public byte[] Bytes { get; }
}
