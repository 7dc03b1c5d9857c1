/*
 * Supplies one shared command whose bytes are the ASCII text ":sec_status\r". Default creates it
 * on first access and returns that same instance afterward.
 */
namespace FMB.Core.Communication.Commands.KeywordCommands;

internal sealed class GetKeywordStatusCommand : SerialPortWrapper.ICommand
{
    private static GetKeywordStatusCommand _default;

    private GetKeywordStatusCommand()
    {
        Bytes = System.Text.Encoding.ASCII.GetBytes(":sec_status\r");
    }

    public static GetKeywordStatusCommand Default => _default ??= new GetKeywordStatusCommand();

    public byte[] Bytes { get; }
}
