/*
 * Maps the one-byte type codes used in binary replies to converters that know the value's CLR
 * type, its fixed byte size and how to decode it. A size of 0 marks a variable-length value whose
 * length the caller must read separately. One shared instance is built on first access to Default.
 * A lookup that misses returns an empty Converter, and callers must check CanConvert before
 * touching Size or Type.
 */
using SerialPortWrapper;
using System;
using System.Collections.Generic;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

public sealed class ByteToValueConverterFactory
{
    private static ByteToValueConverterFactory? _default;

    private readonly Dictionary<byte, Converter> _converters;

    private ByteToValueConverterFactory()
    {
        // Codes 0x11 and 0x05 decode the same way. 0x12 is a fixed 6-byte raw array and 0x13 a
        // variable one. 0x14 to 0x17 render 1, 2, 4 or 8 bytes as hex, and 0x18 renders
        // variable-length hex. Codes not listed, such as 0x0A to 0x0F, are treated as unknown.
        _converters = new Dictionary<byte, Converter>()
        {
            { 0x00, new Converter(typeof(byte), 1, value => EndianBitConverter.ToByte(value)) },
            { 0x01, new Converter(typeof(sbyte), 1, value => EndianBitConverter.ToSByte(value)) },
            { 0x02, new Converter(typeof(short), 2, value => EndianBitConverter.ToInt16(value, 0)) },
            { 0x03, new Converter(typeof(ushort), 2, value => EndianBitConverter.ToUInt16(value, 0)) },
            { 0x04, new Converter(typeof(int), 4, value => EndianBitConverter.ToInt32(value, 0)) },
            { 0x05, new Converter(typeof(uint), 4, value => EndianBitConverter.ToUInt32(value, 0)) },
            { 0x06, new Converter(typeof(long), 8, value => EndianBitConverter.ToInt64(value, 0)) },
            { 0x07, new Converter(typeof(ulong), 8, value => EndianBitConverter.ToUInt64(value, 0)) },
            { 0x08, new Converter(typeof(float), 4, value => EndianBitConverter.ToSingle(value)) },
            { 0x09, new Converter(typeof(double), 8, value => EndianBitConverter.ToDouble(value)) },
            { 0x10, new Converter(typeof(string), 0, value => EndianBitConverter.ToStringValue(value)) },
            { 0x11, new Converter(typeof(uint), 4, value => EndianBitConverter.ToUInt32(value, 0)) },
            { 0x12, new Converter(typeof(byte[]), 6, value => value) },
            { 0x13, new Converter(typeof(byte[]), 0, value => value) },
            { 0x14, new Converter(typeof(string), 1, value => EndianBitConverter.ToHexString(value)) },
            { 0x15, new Converter(typeof(string), 2, value => EndianBitConverter.ToHexString(value)) },
            { 0x16, new Converter(typeof(string), 4, value => EndianBitConverter.ToHexString(value)) },
            { 0x17, new Converter(typeof(string), 8, value => EndianBitConverter.ToHexString(value)) },
            { 0x18, new Converter(typeof(string), 0, value => EndianBitConverter.ToHexString(value)) },
            { 0x19, new Converter(typeof(string), 0, value => EndianBitConverter.ToStringValue(value)) },
            { 0x20, new Converter(typeof(string), 0, value => EndianBitConverter.ToStringValue(value)) }
        };
    }

    public static ByteToValueConverterFactory Default => _default ??= new ByteToValueConverterFactory();

    public Converter Get(byte code)
    {
        // An unknown code leaves converter as the default struct, which has no function.
        _converters.TryGetValue(code, out Converter converter);
        return converter;
    }

    /// <summary>
    /// Only the first byte is used; an empty array throws IndexOutOfRangeException.
    /// </summary>
    public Converter Get(byte[] code)
    {
        return Get(code[0]);
    }

    /// <summary>
    /// Resolves T through ParameterTypeMap; a type with no mapping gives the empty converter.
    /// </summary>
    public Converter Get<T>()
    {
        ParameterType parameterType = ParameterTypeMap.GetParameterType<T>();
        if (parameterType == null)
        {
            return default;
        }

        return Get(parameterType.Byte);
    }

    /// <summary>
    /// A default instance has a null function: CanConvert is false, Convert returns null, and Size
    /// and Type throw NullReferenceException.
    /// </summary>
    public struct Converter
    {
        private readonly Type _type;
        private readonly int _size;
        private readonly Func<byte[], object>? _function;

        public Converter(Type type, int size, Func<byte[], object> function)
        {
            _type = type;
            _size = size;
            _function = function;
        }

        public bool CanConvert => _function != null;

        public int Size
        {
            get
            {
                if (_function == null)
                {
                    throw new NullReferenceException("converter");
                }

                return _size;
            }
        }

        public Type Type
        {
            get
            {
                if (_function == null)
                {
                    throw new NullReferenceException("converter");
                }

                return _type;
            }
        }

        public object? Convert(byte[] data)
        {
            return _function?.Invoke(data);
        }
    }
}
