namespace SerialPortWrapper
{
    /// <summary>
    /// Anything that can be written to a link: the exact bytes sent to the device.
    /// </summary>
    public interface ICommand
    {
        byte[] Bytes { get; }
    }
}
