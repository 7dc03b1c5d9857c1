/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class DisableLogCommand : ICommand
{
    private static DisableLogCommand? _default;

    private DisableLogCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(".log:0\r");
    }

    public static DisableLogCommand Default => _default ?? (_default = new DisableLogCommand());

    public byte[] Bytes { get; }
}
