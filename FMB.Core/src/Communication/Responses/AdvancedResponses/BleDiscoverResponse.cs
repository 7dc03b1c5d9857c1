/*
 * Decodes a discovery payload into id/value pairs, using the converter factory to learn each
 * value's type and size. Parsing stops quietly at the first truncated or unknown entry and returns
 * whatever was decoded before it.
 */
using NLog;
using SerialPortWrapper;
using System;
using System.Collections.Generic;

namespace FMB.Core.Communication.Responses.AdvancedResponses;

internal static class BleDiscoverResponse
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    public static List<ResponseValue> GetValues(AdvancedResponse response)
    {
        var responses = new List<ResponseValue>();
        // Byte 0 of the payload is skipped; entries start at offset 1.
        var offset = 1;
        var payload = response.Payload;
        var length = Math.Min((int)response.PayloadLength, payload.Length);
        while (offset < length)
        {
            // Each entry needs at least a 2-byte id and a 1-byte type code.
            if (length - offset < 3)
            {
                return responses;
            }

            var id = EndianBitConverter.ToUInt16(payload, offset);
            offset += 2;
            var valueTypeByte = payload[offset++];
            var converter = ByteToValueConverterFactory.Default.Get(valueTypeByte);
            if (!converter.CanConvert)
            {
                return responses;
            }

            // A converter size of 0 means the length is read from the next byte.
            var parameterLength = converter.Size;
            if (parameterLength == 0)
            {
                if (offset >= length)
                {
                    return responses;
                }

                parameterLength = payload[offset++];
            }

            // For example, type 0x03 has size 2, so its entry takes 2 + 1 + 2 = 5 bytes. A
            // variable-length string whose length byte is 4 takes 2 + 1 + 1 + 4 = 8.
            if (parameterLength > length - offset)
            {
                return responses;
            }

            var data = new byte[parameterLength];
            Buffer.BlockCopy(payload, offset, data, 0, parameterLength);
            offset += parameterLength;
            object? value = converter.Convert(data);
            Log.Debug($"id: {id}, type: {converter.Type.Name}, bytes: {BitConverter.ToString(data)}, value: {value}");

            responses.Add(new ResponseValue(id, value));
        }

        return responses;
    }
}
