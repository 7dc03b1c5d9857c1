/*
 * Announces a port arrival or removal for a connection type. DiscoveringServiceBase sends Arrived
 * to start a check and expects an OK or Invalid report back.
 */
using System;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices.Events
{
    public class PortChangedEventArgs : EventArgs
    {
        public PortChangedEventArgs(string portName, PortState state, ConnectionType connectionType)
        {
            this.PortName = portName;
            this.State = state;
            this.ConnectionType = connectionType;
        }

        public string PortName { get; private set; }
        public PortState State { get; private set; }
        public ConnectionType ConnectionType { get; private set; }
    }
}
