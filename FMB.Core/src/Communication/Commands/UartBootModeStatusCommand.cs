/*
 * Describes a status query whose bytes end in a carriage return plus a line feed, unlike the other
 * commands. It also carries the expected reply prefix and a value length of 1 for reading the
 * answer. Default is a static readonly instance.
 */
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class UartBootModeStatusCommand : ICommand
{
    public static readonly UartBootModeStatusCommand Default = new UartBootModeStatusCommand();

    private UartBootModeStatusCommand()
    {
        Bytes = Encoding.ASCII.GetBytes(".run_uart_boot_mode?\r\n");
        ResponseBase = "<UPDATEFWST>:";
        ValueLength = 1;
    }

    public string ResponseBase { get; }

    public int ValueLength { get; }

    public byte[] Bytes { get; }
}
