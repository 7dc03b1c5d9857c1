/*
 * Encodes the code as ":sec_unlock:<code>\r" in ASCII once, at construction, and also keeps the
 * code readable.
 */
namespace FMB.Core.Communication.Commands.KeywordCommands;

internal class UnlockCommand : SerialPortWrapper.ICommand
{
    public UnlockCommand(string unlockCode)
    {
        UnlockCode = unlockCode;
        Bytes = System.Text.Encoding.ASCII.GetBytes($":sec_unlock:{UnlockCode}\r");
    }

    public string UnlockCode { get; }

    public byte[] Bytes { get; }
}
