/*
 * Passes a ConnectedDevice to event handlers; the constructor sets the device, and the property is
 * read-only from outside.
 */
using FMB.Configurator.RS232;
using System;

namespace FMB.Configurator.Events
{
    public class ConnectedDeviceEventArgs : EventArgs
    {
        public ConnectedDevice ConnectedDevice { get; private set; }

        public ConnectedDeviceEventArgs(ConnectedDevice connectedDevice)
        {
            ConnectedDevice = connectedDevice;
        }
    }
}
