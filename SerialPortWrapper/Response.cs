using System.Text;

namespace SerialPortWrapper
{
    /// <summary>
    /// Bytes received from the device, also readable as ASCII text.
    /// </summary>
    public class Response
    {
        public Response(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; }

        public string Text => Encoding.ASCII.GetString(Bytes);
    }
}
