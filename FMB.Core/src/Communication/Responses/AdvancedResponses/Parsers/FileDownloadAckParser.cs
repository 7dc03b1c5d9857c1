/*
 * Reads a file-download acknowledgement made of tagged parameters at fixed positions and returns
 * the transfer settings as a DownloadItem. Each parameter is a 2-byte id, a 1-byte length that is
 * never read, then its value. The layout is id 1 with answer type at byte 3; id 2 with return code
 * at byte 7; id 4 with a 4-byte frame count at 11-14; id 5 with a 2-byte chunk size at 18-19; id 6
 * with 2 CRC bytes at 23-24; and id 7 with a 4-byte rest length at 28-31.
 */
using Configurator.Shared.Functional;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public sealed class FileDownloadAckParser
    {
        private readonly AdvancedResponse _response;

        public FileDownloadAckParser(AdvancedResponse response)
        {
            _response = response;
        }

        public Result<DownloadItem> GetValue()
        {
            if (_response == null || !_response.IsValid)
                return Result.Fail<DownloadItem>("Invalid response");

            // The three converters cover the field widths used below: 2-byte ids, the 2-byte chunk
            // size and the 4-byte counts.
            var int16Converter = ByteToValueConverterFactory.Default.Get<short>();
            var uInt16Converter = ByteToValueConverterFactory.Default.Get<ushort>();
            var uInt32Converter = ByteToValueConverterFactory.Default.Get<uint>();

            // parameter id
            var bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 0, bytesToConvert, 0, 2);
            var id = (short)int16Converter.Convert(bytesToConvert);

            if (id != 1)
                return Result.Fail<DownloadItem>("Invalid response");

            // part 3b - answer type - 1 byte
            if (_response.Payload[3] != 2)
                return Result.Fail<DownloadItem>("Invalid response");

            // part 4 - return code
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 4, bytesToConvert, 0, 2);
            var returnCodeId = (short)int16Converter.Convert(bytesToConvert);

            if (returnCodeId != 2)
                return Result.Fail<DownloadItem>("Invalid response");

            var returnCodeValue = _response.Payload[7];
            // Return code 0 is the only value that lets parsing continue. Codes 1, 3, 4 and 5 map
            // to specific messages, and any other value gets a generic one.
            switch (returnCodeValue)
            {
                case 1:
                    return Result.Fail<DownloadItem>("General error");
                case 3:
                    return Result.Fail<DownloadItem>("File was not found");
                case 4:
                    return Result.Fail<DownloadItem>("Wrong download path was specified");
                case 5:
                    return Result.Fail<DownloadItem>("One or more incorrect parameters were passed");
                case 0:
                    break;
                default:
                    return Result.Fail<DownloadItem>($"Unexpected return code was received. Code ID - {returnCodeId}, command ID - 0x0029");
            }

            // part 5 - number of frames before ack

            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 8, bytesToConvert, 0, 2);
            var framesId = (short)int16Converter.Convert(bytesToConvert);

            if (framesId != 4)
                return Result.Fail<DownloadItem>("Invalid response");

            // Byte 10 is the length byte of parameter 4 and is skipped, so the 4-byte frame count
            // starts at 11.
            bytesToConvert = new byte[4];
            Buffer.BlockCopy(_response.Payload, 11, bytesToConvert, 0, 4);
            var framesValue = (uint)uInt32Converter.Convert(bytesToConvert);

            // part 6 - max chunk size
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 15, bytesToConvert, 0, 2);
            var chunkSizeId = (short)int16Converter.Convert(bytesToConvert);

            if (chunkSizeId != 5)
                return Result.Fail<DownloadItem>("Invalid response");

            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 18, bytesToConvert, 0, 2);
            var chunkSizeValue = (ushort)uInt16Converter.Convert(bytesToConvert);

            // part 7 - crc16
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 20, bytesToConvert, 0, 2);
            var crcId = (short)int16Converter.Convert(bytesToConvert);

            if (crcId != 6)
                return Result.Fail<DownloadItem>("Invalid response");

            // The CRC is kept as its two raw bytes and passed to DownloadItem without conversion.
            byte[] crcValue = new byte[2];
            Buffer.BlockCopy(_response.Payload, 23, crcValue, 0, 2);

            // part 8 - rest length
            bytesToConvert = new byte[2];
            Buffer.BlockCopy(_response.Payload, 25, bytesToConvert, 0, 2);
            var restLengthId = (short)int16Converter.Convert(bytesToConvert);

            if (restLengthId != 7)
                return Result.Fail<DownloadItem>("Invalid response");

            // The rest length ends at byte 31, so the payload must hold at least 32 bytes;
            // otherwise BlockCopy throws instead of producing a failed Result.
            bytesToConvert = new byte[4];
            Buffer.BlockCopy(_response.Payload, 28, bytesToConvert, 0, 4);
            var restLengthValue = (uint)uInt32Converter.Convert(bytesToConvert);

            return Result.Ok(new DownloadItem(framesValue, chunkSizeValue, restLengthValue, crcValue));
        }
    }
}
