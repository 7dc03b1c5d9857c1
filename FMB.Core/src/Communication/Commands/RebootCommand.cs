/*
 * Unlike the lazily cached commands, Default here is a static readonly field created when the type
 * is initialized.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class RebootCommand : ICommand
{
    public static readonly RebootCommand Default = new RebootCommand();

    private RebootCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(".reset\r");
    }

    public byte[] Bytes { get; }
}
