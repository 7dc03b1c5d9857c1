/*
 * Holds the fixed ASCII bytes of a carriage-return-terminated command; Default builds one instance
 * on first read and caches it in a static field.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class AssetInfoCommand : ICommand
{
    private static AssetInfoCommand? _default;

    private AssetInfoCommand()
    {
        Bytes = Encoding.ASCII.GetBytes("@asset_send:asset info\r");
    }

    public static AssetInfoCommand Default => _default ?? (_default = new AssetInfoCommand());

    public byte[] Bytes { get; }
}
