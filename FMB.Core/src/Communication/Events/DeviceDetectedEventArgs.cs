/*
 * Reports a found device: its port name, its DeviceInfo and how it is connected. The values are
 * set once here, and the setters are private.
 */
using SerialPortWrapper;

namespace FMB.Core.Communication.Events;

public class DeviceDetectedEventArgs : EventArgs
{
    public DeviceDetectedEventArgs(string port, DeviceInfo deviceInfo, ConnectionType connectionType)
    {
        Port = port;
        DeviceInfo = deviceInfo;
        ConnectionType = connectionType;
    }

    public string Port { get; private set; }

    public DeviceInfo DeviceInfo { get; private set; }

    public ConnectionType ConnectionType { get; private set; }
}
