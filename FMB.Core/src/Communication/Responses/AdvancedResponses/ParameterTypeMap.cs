namespace FMB.Core.Communication.Responses.AdvancedResponses;

/// <summary>
/// The type tag a value carries in advanced frames, the same codes ByteToValueConverterFactory
/// reads: 0x00 byte ... 0x09 double, 0x10 string, 0x13 byte array.
/// </summary>
public static class ParameterTypeMap
{
    private static readonly Dictionary<Type, ParameterType> ParameterTypes = new()
    {
        { typeof(byte), new ParameterType(0x00) },
        { typeof(sbyte), new ParameterType(0x01) },
        { typeof(short), new ParameterType(0x02) },
        { typeof(ushort), new ParameterType(0x03) },
        { typeof(int), new ParameterType(0x04) },
        { typeof(uint), new ParameterType(0x05) },
        { typeof(long), new ParameterType(0x06) },
        { typeof(ulong), new ParameterType(0x07) },
        { typeof(float), new ParameterType(0x08) },
        { typeof(double), new ParameterType(0x09) },
        { typeof(string), new ParameterType(0x10) },
        { typeof(byte[]), new ParameterType(0x13) }
    };

    /// <summary>
    /// Null for a type that has no tag.
    /// </summary>
    public static ParameterType GetParameterType<T>() => ParameterTypes.GetValueOrDefault(typeof(T));
}

public sealed class ParameterType
{
    public ParameterType(byte code)
    {
        Byte = code;
    }

    public byte Byte { get; }
}
