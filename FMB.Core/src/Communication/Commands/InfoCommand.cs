/*
 * Builds its bytes from a UTF-8 literal rather than Encoding.ASCII; Default is created on first
 * read and cached.
 */
using SerialPortWrapper;

namespace FMB.Core.Communication.Commands;

public sealed class InfoCommand : ICommand
{
    private static InfoCommand? _default;

    public static InfoCommand Default => _default ?? (_default = new InfoCommand());

    public byte[] Bytes { get; } = ":cfg_info:?\r"u8.ToArray();
}
