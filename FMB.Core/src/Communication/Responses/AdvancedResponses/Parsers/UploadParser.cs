/*
 * Parses a file-upload acknowledgement and returns how many frames may be sent before the device
 * acknowledges again. The payload is three tagged parameters, each a 2-byte id, a 1-byte length
 * that is skipped, and a value: id 1 with answer type 1 at byte 3, id 2 with return code 0 at byte
 * 7, and id 3 with the frame count at byte 11. Each check fails fast with a Result, and a non-zero
 * return code is turned into a readable reason.
 */
using Configurator.Shared.Functional;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    internal sealed class UploadParser
    {
        private readonly AdvancedResponse _advancedResponse;

        public UploadParser(AdvancedResponse advancedResponse)
        {
            _advancedResponse = advancedResponse;
        }

        public Result<byte> GetValue()
        {
            if (_advancedResponse == null)
                return Result.Fail<byte>(GetErrorMessage("Uploading response is null"));

            if (!_advancedResponse.IsValid)
                return Result.Fail<byte>(GetErrorMessage("Invalid uploading response"));

            var int16Converter = ByteToValueConverterFactory.Default.Get<short>();

            // current position in payload
            int offset = 0;

            // parse first parameter - ParameterID 1x2B
            var bytesToConvert = new byte[2];
            Buffer.BlockCopy(_advancedResponse.Payload, 0, bytesToConvert, 0, 2);
            var paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 1)
                return Result.Fail<byte>(GetErrorMessage($"Incorrect parameter received. Expected 'answer type', received (Id): {paramId}"));

            // discard '3' as currently it's not needed - length 1x1B
            offset += 2 + 1;

            // value check - fetch value (1x1B)
            var value = _advancedResponse.Payload[offset];

            // Answer type 1 at byte 3 is the only one this parser accepts.
            if (value != 1)
                return Result.Fail<byte>(GetErrorMessage($"Incorrect answer type value. Expected: 1, received: {value}"));

            offset += 1;

            // parse second parameter, same as with first one - ParameterID 1x2B
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_advancedResponse.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 2)
                return Result.Fail<byte>(GetErrorMessage($"Incorrect parameter received. Expected 'return code', received (Id): {paramId}"));

            // Skips the 2 id bytes and the length byte, moving offset from 4 to 7 for the return
            // code.
            offset += 2 + 1;

            // value check == 0, otherwise error
            value = _advancedResponse.Payload[offset];
            // A return code of 6, for example, fails with the upload prefix followed by the
            // not-enough-space text from GetReturnCodeValueIfError.
            if (value != 0)
                return Result.Fail<byte>(GetErrorMessage(GetReturnCodeValueIfError(value)));

            offset += 1;

            // third parameter - number of frames before ack, ParameterID 1x2B
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_advancedResponse.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 3)
                return Result.Fail<byte>($"Incorrect parameter received. Expected 'number of frames before ACK', received (Id): {paramId}");

            offset += 2 + 1;

            // Offset is 11 here (8 + 2 + 1), and the single byte read is the value returned.
            var numberOfFramesBeforeAck = _advancedResponse.Payload[offset];

            return Result.Ok(numberOfFramesBeforeAck);
        }

        /// <summary>
        /// Takes the return code byte, widened to short. Codes 1, 2, 5 and 6 have fixed texts, and
        /// any other code is echoed as a number.
        /// </summary>
        private static string GetReturnCodeValueIfError(short returnCode)
        {
            return returnCode switch
            {
                1 => "General error. Sent if there is not enough information to describe error.",
                2 => "File already exists. Delete old file before sending new one",
                5 => "Wrong parameters were passed to request",
                6 => "There is not enough space to upload file",
                _ => $"Unexpected return code: {returnCode}"
            };
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing file upload ACK. " + error;
        }
    }
}
