/*
 * Passes a ConnectedDevice to handlers of an online configuration selection event; the device is
 * assigned only in the constructor.
 */
using FMB.Configurator.RS232;
using System;

namespace FMB.Configurator.Events
{
    public class OnlineConfigurationSelectorEventArgs : EventArgs
    {
        public ConnectedDevice ConnectedDevice { get; private set; }

        public OnlineConfigurationSelectorEventArgs(ConnectedDevice connectedDevice)
        {
            ConnectedDevice = connectedDevice;
        }
    }
}
