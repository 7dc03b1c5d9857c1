/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated save command; Default builds one
 * instance on first read and caches it.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands.StoreConfiguration;

public sealed class StoreConfigurationCommand : ICommand
{
    private static StoreConfigurationCommand? _default;

    /// <summary>
    /// The constructor is public, so callers can create their own instances besides the cached
    /// Default.
    /// </summary>
    public StoreConfigurationCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(":cfg_save\r");
    }

    public static StoreConfigurationCommand Default => _default ?? (_default = new StoreConfigurationCommand());

    public byte[] Bytes { get; }
}
