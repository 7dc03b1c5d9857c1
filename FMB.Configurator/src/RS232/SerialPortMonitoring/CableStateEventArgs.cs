/*
 * Carries one cable event: whether a device appeared (true) or was removed (false) on the named
 * port, fixed at construction.
 */
namespace FMB.Configurator.RS232.SerialPortMonitoring
{
    public class CableStateEventArgs
    {
        public bool CableConnected { get; private set; }
        public string PortName { get; private set; }

        public CableStateEventArgs(bool cableConnected, string portName)
        {
            CableConnected = cableConnected;
            PortName = portName;
        }
    }
}
