/*
 * Event data carrying a sequence of connected devices, stored as given and read-only from outside.
 */
using System;
using System.Collections.Generic;
using FMB.Configurator.RS232;

namespace FMB.Configurator.Events
{
    public class MultipleDevicesEventArgs : EventArgs
    {
        public IEnumerable<ConnectedDevice> ConnectedDevices { get; private set;  }

        public MultipleDevicesEventArgs(IEnumerable<ConnectedDevice> connectedDevices)
        {
            ConnectedDevices = connectedDevices;
        }
    }
}
