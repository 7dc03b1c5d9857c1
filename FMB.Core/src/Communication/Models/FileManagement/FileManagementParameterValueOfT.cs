/*
 * Typed parameter value. Create maps T to its type byte and converts the value to bytes.
 */
using FMB.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Core.Communication.Models.FileManagement;

public class FileManagementParameterValue<T> : FileManagementParameterValue
{
    public T ParameterValue { get; private set; }

    /// <summary>
    /// Writes the type byte, then a one-byte length for strings only, then the raw bytes, so a
    /// 3-byte string gives 5 bytes. The length is cast to a byte, which keeps only its low 8 bits.
    /// </summary>
    public override byte[] ToBytes()
    {
        var isString = typeof(T) == typeof(string);
        var bytes = new byte[ParameterBytes.Length + (isString ? 2 : 1)];
        bytes[0] = ParameterType;
        if (isString)
        {
            bytes[1] = (byte)ParameterBytes.Length;
        }

        Buffer.BlockCopy(ParameterBytes, 0, bytes, isString ? 2 : 1, ParameterBytes.Length);
        return bytes;
    }

    public static FileManagementParameterValue Create(T value)
    {
        var parameterType = ParameterTypeMap.GetParameterType<T>();
        var converter = new ValueToBytesDataConverter<T>();
        // A type the converter cannot handle gets an empty byte array.
        var bytes = converter.CanConvert ? converter.Convert(value) : Array.Empty<byte>();

        return new FileManagementParameterValue<T>
        {
            ParameterBytes = bytes,
            ParameterType = parameterType.Byte,
            ParameterValue = value
        };
    }
}
