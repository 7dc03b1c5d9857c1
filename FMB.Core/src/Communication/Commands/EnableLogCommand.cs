/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class EnableLogCommand : ICommand
{
    private static EnableLogCommand? _default;

    private EnableLogCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(".log:1\r");
    }

    public static EnableLogCommand Default => _default ?? (_default = new EnableLogCommand());

    public byte[] Bytes { get; }
}
