/*
 * Supplies one shared command whose bytes are the ASCII text ":sec_removekey\r". Default creates
 * it on first access and reuses that instance afterward.
 */
namespace FMB.Core.Communication.Commands.KeywordCommands;

internal sealed class RemoveKeywordCommand : SerialPortWrapper.ICommand
{
    private static RemoveKeywordCommand _default;

    private RemoveKeywordCommand()
    {
        Bytes = System.Text.Encoding.ASCII.GetBytes(":sec_removekey\r");
    }

    public static RemoveKeywordCommand Default => _default ??= new RemoveKeywordCommand();

    public byte[] Bytes { get; }
}
