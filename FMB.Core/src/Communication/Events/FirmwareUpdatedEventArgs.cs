/*
 * Firmware update progress for one port. The string overload marks an error with zero transmitted,
 * and the int overload marks transmitting with no error; both chain to the full constructor.
 */
using FMB.Core.Conventions;
namespace FMB.Core.Communication.Events;

public sealed class FirmwareUpdatedEventArgs : EventArgs
{
    public FirmwareUpdatedEventArgs(string portName, string error)
        : this(portName, FirmwareUpdateState.Error, 0, error)
    {
        
    }
    
    public FirmwareUpdatedEventArgs(string portName, int transmited)
        : this(portName, FirmwareUpdateState.Transmiting, transmited)
    {
        
    }
    
    /// <summary>
    /// When left out, Transmited defaults to 0 and Error to null.
    /// </summary>
    public FirmwareUpdatedEventArgs(string portName, FirmwareUpdateState state, int transmited = default, string? error = null)
    {
        PortName = portName;
        State = state;
        Transmited = transmited;
        Error = error;
    }
    
    public string PortName { get; }
    
    public FirmwareUpdateState State { get; }
    
    public int Transmited { get; }
    
    public string? Error { get; }
}
