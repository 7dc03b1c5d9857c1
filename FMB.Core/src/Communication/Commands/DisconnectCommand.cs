/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class DisconnectCommand : ICommand
{
    private static DisconnectCommand? _default;

    private DisconnectCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(":cfg_disconnect\r");
    }

    public static DisconnectCommand Default => _default ?? (_default = new DisconnectCommand());

    public byte[] Bytes { get; }
}
