using System.Buffers.Binary;
using System.Text;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// Writes a value as the device reads it: numbers big-endian, strings as ASCII, byte arrays as
/// they are. Other types cannot be converted.
/// </summary>
public sealed class ValueToBytesDataConverter<T>
{
    private static readonly Func<T, byte[]> Converter = CreateConverter();

    public bool CanConvert => Converter != null;

    public byte[] Convert(T value) => Converter(value);

    private static Func<T, byte[]> CreateConverter()
    {
        Func<object, byte[]> converter = typeof(T) switch
        {
            var t when t == typeof(byte) => v => [(byte)v],
            var t when t == typeof(sbyte) => v => [unchecked((byte)(sbyte)v)],
            var t when t == typeof(short) => v => Write(2, span => BinaryPrimitives.WriteInt16BigEndian(span, (short)v)),
            var t when t == typeof(ushort) => v => Write(2, span => BinaryPrimitives.WriteUInt16BigEndian(span, (ushort)v)),
            var t when t == typeof(int) => v => Write(4, span => BinaryPrimitives.WriteInt32BigEndian(span, (int)v)),
            var t when t == typeof(uint) => v => Write(4, span => BinaryPrimitives.WriteUInt32BigEndian(span, (uint)v)),
            var t when t == typeof(long) => v => Write(8, span => BinaryPrimitives.WriteInt64BigEndian(span, (long)v)),
            var t when t == typeof(ulong) => v => Write(8, span => BinaryPrimitives.WriteUInt64BigEndian(span, (ulong)v)),
            var t when t == typeof(float) => v => Write(4, span => BinaryPrimitives.WriteSingleBigEndian(span, (float)v)),
            var t when t == typeof(double) => v => Write(8, span => BinaryPrimitives.WriteDoubleBigEndian(span, (double)v)),
            var t when t == typeof(string) => v => Encoding.ASCII.GetBytes((string)v ?? string.Empty),
            var t when t == typeof(byte[]) => v => (byte[])v,
            _ => null
        };

        return converter == null ? null : value => converter(value);
    }

    private static byte[] Write(int size, SpanAction write)
    {
        var bytes = new byte[size];
        write(bytes);
        return bytes;
    }

    private delegate void SpanAction(Span<byte> span);
}
