using System.Text;
using SerialPortWrapper;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// Writes a value as the device reads it: numbers big-endian, strings as ASCII. Only the types
/// that requests carry (byte, short, int and string) can be converted.
/// </summary>
public sealed class ValueToBytesDataConverter<T>
{
    private static readonly Func<object, byte[]> Converter = typeof(T) switch
    {
        var t when t == typeof(byte) => v => [(byte)v],
        var t when t == typeof(short) => v => EndianBitConverter.GetBytes(unchecked((ushort)(short)v)),
        var t when t == typeof(int) => v => EndianBitConverter.GetBytes((int)v),
        var t when t == typeof(string) => v => Encoding.ASCII.GetBytes((string)v ?? string.Empty),
        _ => null
    };

    public bool CanConvert => Converter != null;

    public byte[] Convert(T value) => Converter(value);
}
