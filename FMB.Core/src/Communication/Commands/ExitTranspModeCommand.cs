/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class ExitTranspModeCommand : ICommand
{
    private static ExitTranspModeCommand? _default;

    private ExitTranspModeCommand()
    {
        Bytes = Encoding.ASCII.GetBytes("@asset_transp_off\r");
    }

    public static ExitTranspModeCommand Default => _default ?? (_default = new ExitTranspModeCommand());

    /// <summary>
    /// Reply text kept with the command for callers to match against; nothing in this class reads
    /// it.
    /// </summary>
    public static string Response => "ASSET TRANSPARENT MODE OFF";

    public byte[] Bytes { get; }
}
