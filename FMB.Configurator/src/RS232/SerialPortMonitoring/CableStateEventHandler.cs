/*
 * Declares the handler signature for cable-state notifications, receiving sender and
 * CableStateEventArgs.
 */
namespace FMB.Configurator.RS232.SerialPortMonitoring
{
    public delegate void CableStateEventHandler(object sender, CableStateEventArgs args);
}
