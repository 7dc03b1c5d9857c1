/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class ResetToDefaultCommand : ICommand
{
    private static ResetToDefaultCommand? _default;

    private ResetToDefaultCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(":cfg_default\r");
    }

    public static ResetToDefaultCommand Default => _default ?? (_default = new ResetToDefaultCommand());

    public byte[] Bytes { get; }
}
