/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command that reads the
 * configuration; Default builds one instance on first read and caches it.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class ReadConfigurationCommand : ICommand
{
    private static ReadConfigurationCommand? _default;

    private ReadConfigurationCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(":cfg_getcfg\r");
    }

    public static ReadConfigurationCommand Default => _default ?? (_default = new ReadConfigurationCommand());

    public byte[] Bytes { get; }
}
