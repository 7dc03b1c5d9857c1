/*
 * Lists two connection kinds: a serial port and Bluetooth SPP.
 */
namespace SerialPortWrapper
{
    public enum ConnectionType
    {
        Serial,
        BluetoothSpp
    }
}
