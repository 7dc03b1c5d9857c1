/*
 * Event data carrying a port name and the DeviceInfo that goes with it. Both values are set once
 * by the constructor and cannot change afterwards.
 */
using System;
using FMB.Configurator.RS232.Connection.Response;

namespace FMB.Configurator.RS232.ConnectionManagers
{
    public class DeviceDetectedEventArgs : EventArgs
    {
        public string Port { get; private set; }
        public DeviceInfo DeviceInfo { get; private set; }

        public DeviceDetectedEventArgs(string port, DeviceInfo deviceInfo)
        {
            Port = port;
            DeviceInfo = deviceInfo;
        }
    }
}
