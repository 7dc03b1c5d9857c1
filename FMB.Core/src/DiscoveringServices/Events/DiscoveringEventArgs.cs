/*
 * Tells subscribers whether discovery for one connection type is running or stopped.
 * DiscoveringServiceBase sends it from OnStart and OnStop.
 */
using System;
using SerialPortWrapper;

namespace FMB.Core.DiscoveringServices.Events
{
    public class DiscoveringEventArgs : EventArgs
    {
        public DiscoveringEventArgs(ConnectionType connectionType, DiscoveringState discoveringState)
        {
            this.ConnectionType = connectionType;
            this.DiscoveringState = discoveringState;
        }

        public ConnectionType ConnectionType { get; private set; }
        public DiscoveringState DiscoveringState { get; private set; }
    }
}
