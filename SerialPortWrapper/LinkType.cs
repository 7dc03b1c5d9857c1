namespace SerialPortWrapper
{
    /// <summary>
    /// How the serial port reaches the device: its UART or its USB port.
    /// </summary>
    public enum LinkType
    {
        Uart,
        Usb
    }
}
