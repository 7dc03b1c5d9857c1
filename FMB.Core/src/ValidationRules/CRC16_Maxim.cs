using FMB.Core.Communication;
using FMB.Core.Helpers;

namespace FMB.Core.ValidationRules
{
    /// <summary>
    /// CRC-16/MAXIM of 1-Wire devices: the same reflected polynomial as <see cref="Crc16"/> with the
    /// result inverted.
    /// </summary>
    public static class CRC16_Maxim
    {
        public static byte[] HexToBytes(string hex) => hex.StringToByteArray();

        public static ushort ComputeChecksum(byte[] bytes) => (ushort)(Crc16.ComputeChecksum(bytes) ^ 0xFFFF);
    }
}
