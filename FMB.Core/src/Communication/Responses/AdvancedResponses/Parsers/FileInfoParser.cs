using Configurator.Shared.Functional;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Reads the file-info reply. Its fields are answer type 4, return code 0, file size (ID 7) and
    /// file count (ID 12), in that order.
    /// </summary>
    public sealed class FileInfoParser
    {
        private readonly AdvancedResponse _response;

        public FileInfoParser(AdvancedResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// Field positions are worked out step by step from offset. Answer type value sits at 3,
        /// return code at 7, file size at 11-14 and file count at 18-21.
        /// </summary>
        public Result<DeviceFileInfo> GetValue()
        {
            if (_response == null || !_response.IsValid)
                return Result.Fail<DeviceFileInfo>("Invalid response");

            var int16Converter = ByteToValueConverterFactory.Default.Get<short>();
            var int32Converter = ByteToValueConverterFactory.Default.Get<int>();
            int offset = 0;

            #region part 1 - answer type
            // parse first parameter - ParameterID 1x2B
            var bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 0, bytesToConvert, 0, 2);
            var paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 1)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage($"Incorrect parameter received. Expected 'answer type', received (Id): {paramId}"));

            // discard '3' as currently it's not needed - length 1x1B
            offset += 2 + 1;

            // value check - fetch value (1B)
            byte value = _response.Payload[offset];

            if (value != 4)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage($"Incorrect answer type value. Expected: 4, received: {value}"));

            offset += 1;
            #endregion

            #region part 2 - return code
            // parse second parameter - ParameterID 1x2B
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            if (paramId != 2)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage($"Incorrect parameter received. Expected 'return code', received (Id): {paramId}"));

            // discard '2' as currently it's not needed - length 1x1B
            // return code length is 1B, so payload[i] at next code line is enough
            offset += 2 + 1;

            // value check == 0, otherwise error
            value = _response.Payload[offset];
            // A non-zero return code stops parsing, and the error text comes from the same code
            // table the upload parser uses.
            if (value != 0)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage(GetReturnCodeValueIfError(value)));
            #endregion

            #region part 3 - file size
            // parse third parameter - ParameterID 1x2B
            offset += 1;

            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            // The message here says 'return code' even though ID 7 is the file size.
            if (paramId != 7)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage($"Incorrect parameter received. Expected 'return code', received (Id): {paramId}"));

            // 2B for paramId, 1B of length
            offset += 3;

            byte[] int32data = new byte[4];
            Buffer.BlockCopy(_response.Payload, offset, int32data, 0, 4);
            // The file size is read as a signed int. Values with the top bit set come out
            // negative.
            int intValue = (int)int32Converter.Convert(int32data);

            // we have 4 bytes of length containing int32 file size, so we can go to next item
            offset += 4;

            // 2B for paramId, 1B of length
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, offset, bytesToConvert, 0, 2);
            paramId = (short)int16Converter.Convert(bytesToConvert);

            // count of files in directory
            if (paramId != 12)
                return Result.Fail<DeviceFileInfo>(GetErrorMessage($"Incorrect parameter received. Expected 'return code', received (Id): {paramId}"));

            // 2B for paramId, 1B of length
            offset += 3;

            byte[] int32data2 = new byte[4];
            Buffer.BlockCopy(_response.Payload, offset, int32data2, 0, 4);
            var int32Value2 = (int)int32Converter.Convert(int32data2);
            #endregion

            // The constructor takes the file count first and the size second, which is the reverse
            // of the order they are read.
            return Result.Ok(new DeviceFileInfo(int32Value2, intValue));
        }

        private string GetReturnCodeValueIfError(short returnCode)
        {
            switch (returnCode)
            {
                case 1:
                    return "General error. Sent if there is not enough information to describe error.";
                case 2:
                    return "File already exists. Delete old file before sending new one";
                case 5:
                    return "Wrong parameters were passed to request";
                case 6:
                    return "There is not enough space to upload file";
                default:
                    return $"Unexpected return code: {returnCode}";
            }
        }

        private static string GetErrorMessage(string error)
        {
            // The prefix says "upload" even though this parses a file-info reply.
            return "An error occured while parsing file upload ACK. " + error;
        }
    }
}
