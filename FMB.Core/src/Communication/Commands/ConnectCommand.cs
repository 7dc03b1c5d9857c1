/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class ConnectCommand : ICommand
{
    private static ConnectCommand? _default;

    private ConnectCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(":cfg_connect\r");
    }

    public static ConnectCommand Default => _default ?? (_default = new ConnectCommand());

    public byte[] Bytes { get; }
}
