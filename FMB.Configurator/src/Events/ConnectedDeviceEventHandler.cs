/*
 * Declares the handler signature for connected-device events, receiving the sender and
 * ConnectedDeviceEventArgs.
 */
using SerialPortWrapper;

namespace FMB.Configurator.Events
{
    public delegate void ConnectedDeviceEventHandler(object sender, ConnectedDeviceEventArgs e);
}
