/*
 * Reports that a port of the given connection type passed its check. DiscoveringServiceBase adds
 * it to its confirmed addresses and ends the pending check.
 */
using System;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices.Events
{
    public class OkPortEventArgs : EventArgs
    {
        public OkPortEventArgs(string portName, ConnectionType connectionType)
        {
            this.PortName = portName;
            this.ConnectionType = connectionType;
        }

        public string PortName { get; private set; }
        public ConnectionType ConnectionType { get; private set; }
    }
}
