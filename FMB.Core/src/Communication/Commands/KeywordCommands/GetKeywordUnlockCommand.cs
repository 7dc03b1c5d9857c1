/*
 * Supplies one shared command whose bytes are the ASCII text ":sec_getunlock\r". Default creates
 * it on first access and reuses that instance afterward.
 */
namespace FMB.Core.Communication.Commands.KeywordCommands;

internal sealed class GetKeywordUnlockCommand : SerialPortWrapper.ICommand
{
    private static GetKeywordUnlockCommand _default;

    private GetKeywordUnlockCommand()
    {
        Bytes = System.Text.Encoding.ASCII.GetBytes(":sec_getunlock\r");
    }

    public static GetKeywordUnlockCommand Default => _default ??= new GetKeywordUnlockCommand();

    public byte[] Bytes { get; }
}
