/*
 * Checks a file-delete acknowledgement whose payload holds two tagged one-byte parameters, and
 * succeeds only when both carry 0. Each parameter is a 2-byte id, a 1-byte length that is skipped,
 * and a 1-byte value. The fixed layout is therefore id 1 at bytes 0-1 with its value at byte 3,
 * then id 2 at bytes 4-5 with its value at byte 7.
 */
using Configurator.Shared.Functional;
using FMB.Core.Communication.Responses.AdvancedResponses;
using SerialPortWrapper;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public sealed class FileDeleteAckParser
    {
        private readonly AdvancedResponse _advancedResponse;

        public FileDeleteAckParser(AdvancedResponse advancedResponse)
        {
            _advancedResponse = advancedResponse;
        }

        public Result GetValue()
        {
            // Null is checked before IsValid, so the property is never read on a missing response.
            if (_advancedResponse == null || !_advancedResponse.IsValid)
                return Result.Fail<byte>(GetErrorMessage("File delete response is either null or not valid"));

            var int16Converter = ByteToValueConverterFactory.Default.Get<short>();

            int offset = 0;

            // parse first parameter - ParameterID 1x2B
            var bytesToConvert = new byte[2];
            Buffer.BlockCopy(_advancedResponse.Payload, offset, bytesToConvert, 0, 2);
            var paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 1)
                return Result.Fail(GetErrorMessage($"Incorrect parameter received. Expected 'answer type', received (Id): {paramId}"));

            // discard '3' as currently it's not needed - length 1x1B
            offset += 2 + 1;

            // value check - fetch value (1B)
            byte value = _advancedResponse.Payload[offset];

            // The value comes from byte 3 (offset 0, plus 2 id bytes, plus 1 length byte), and any
            // non-zero answer type fails.
            if (value != 0)
                return Result.Fail(GetErrorMessage($"Incorrect answer type value. Expected: 0, received: {value}"));

            offset += 1;

            // parse second parameter - ParameterID 1x2B
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_advancedResponse.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 2)
                return Result.Fail(GetErrorMessage($"Incorrect parameter received. Expected 'return code', received (Id): {paramId}"));

            // discard '2' as currently it's not needed - length 1x1B
            // return code length is 1B, so payload[i] at next code line is enough
            offset += 2 + 1;

            // value check == 0, otherwise error
            value = _advancedResponse.Payload[offset];
            // Byte 7 holds the return code, reached as 4 + 2 + 1. Any non-zero code fails, and the
            // raw value appears in the message.
            if (value != 0)
                return Result.Fail(GetErrorMessage($"Incorrect return code value. Expected 0, received: {value}"));

            return Result.Ok();
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing file removal ACK." + error;
        }
    }
}
