/*
 * Reads and writes numbers as big-endian byte arrays, and turns bytes into ASCII or hex text.
 */
using System.Buffers.Binary;
using System.Text;

namespace SerialPortWrapper
{
    /// <summary>
    /// Converts numbers to and from the device's byte order, which is big-endian (network order)
    /// in both directions.
    /// </summary>
    public static class EndianBitConverter
    {
        public static byte[] GetBytes(int value)
        {
            var bytes = new byte[4];
            // Most significant byte first: 0x01020304 gives 01 02 03 04.
            BinaryPrimitives.WriteInt32BigEndian(bytes, value);
            return bytes;
        }

        public static byte[] GetBytes(ushort value)
        {
            var bytes = new byte[2];
            BinaryPrimitives.WriteUInt16BigEndian(bytes, value);
            return bytes;
        }

        public static byte ToByte(byte[] value) => value[0];

        /// <summary>
        /// unchecked reinterprets the byte, so 0xFF gives -1.
        /// </summary>
        public static sbyte ToSByte(byte[] value) => unchecked((sbyte)value[0]);

        /// <summary>
        /// Reads from startIndex and throws when too few bytes follow it; bytes after the value are
        /// ignored.
        /// </summary>
        public static short ToInt16(byte[] value, int startIndex) => BinaryPrimitives.ReadInt16BigEndian(value.AsSpan(startIndex));

        public static ushort ToUInt16(byte[] value, int startIndex) => BinaryPrimitives.ReadUInt16BigEndian(value.AsSpan(startIndex));

        public static int ToInt32(byte[] value, int startIndex) => BinaryPrimitives.ReadInt32BigEndian(value.AsSpan(startIndex));

        public static uint ToUInt32(byte[] value, int startIndex) => BinaryPrimitives.ReadUInt32BigEndian(value.AsSpan(startIndex));

        public static long ToInt64(byte[] value, int startIndex) => BinaryPrimitives.ReadInt64BigEndian(value.AsSpan(startIndex));

        public static ulong ToUInt64(byte[] value, int startIndex) => BinaryPrimitives.ReadUInt64BigEndian(value.AsSpan(startIndex));

        /// <summary>
        /// Reads the first four bytes, so the array must hold at least that many.
        /// </summary>
        public static float ToSingle(byte[] value) => BinaryPrimitives.ReadSingleBigEndian(value);

        public static double ToDouble(byte[] value) => BinaryPrimitives.ReadDoubleBigEndian(value);

        /// <summary>
        /// Trailing zero bytes are cut off, so 41 42 00 00 gives "AB"; a byte above 0x7F becomes
        /// '?'.
        /// </summary>
        public static string ToStringValue(byte[] value) => Encoding.ASCII.GetString(value).TrimEnd('\0');

        /// <summary>
        /// Uppercase pairs with no separator: 0A FF gives "0AFF".
        /// </summary>
        public static string ToHexString(byte[] value) => Convert.ToHexString(value);
    }
}
