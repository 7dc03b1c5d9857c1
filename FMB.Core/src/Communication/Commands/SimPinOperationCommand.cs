/*
 * Joins an operation code and two PIN strings into one comma-separated, carriage-return-terminated
 * ASCII command, keeping the inputs as properties.
 */
using FMB.Core.Conventions;
using SerialPortWrapper;
using System.Text;

namespace FMB.Core.Communication.Commands;

public sealed class SimPinOperationCommand : ICommand
{
    public SimPinOperationCommand(SimPinOperationCode operationCode, string currentPin, string newPin)
    {
        OperationCode = operationCode;
        CurrentPin = currentPin;
        NewPin = newPin;
        // The code is written as its integer value: a member whose value is 2, with pins 1111 and
        // 2222, gives ":cfg_pin_op:2,1111,2222" plus a carriage return.
        Bytes = Encoding.ASCII.GetBytes($":cfg_pin_op:{(int)OperationCode},{CurrentPin},{NewPin}\r");
    }

    public SimPinOperationCode OperationCode { get; }

    public string CurrentPin { get; }

    public string NewPin { get; }

    public byte[] Bytes { get; }
}
