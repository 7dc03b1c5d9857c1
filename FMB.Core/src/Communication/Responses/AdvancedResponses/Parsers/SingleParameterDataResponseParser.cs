/*
 * Extracts one 64-bit value from a response whose payload starts with parameter id 0x310 in bytes
 * 0-1 and the byte 7 at index 2. The value is read with EndianBitConverter from index 3.
 */
using Configurator.Shared.Functional;
using SerialPortWrapper;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    public static class SingleParameterDataResponseParser
    {
        public static Result<long> GetValue(AdvancedResponse response)
        {
            // A null response fails before IsValid is read.
            if (response == null)
                return Result.Fail<long>(GetErrorMessage("Response is null"));
            if (!response.IsValid)
                return Result.Fail<long>(GetErrorMessage("Invalid response"));

            var int16Converter = ByteToValueConverterFactory.Default.Get<short>();

            // check for type
            var bytesToConvert = new byte[2];
            Buffer.BlockCopy(response.Payload, 0, bytesToConvert, 0, 2);
            short dataType = (short)int16Converter.Convert(bytesToConvert);

            if (dataType != 0x310)
                return Result.Fail<long>(GetErrorMessage($"Incorrect parameter received. Expected 'Status Transfer Protocol Features', received (Id): {dataType}"));

            // check array size
            byte arraySize = response.Payload[2];
            // Index 2 is the size byte named in the failure message, and only 0x07 is accepted.
            if (arraySize != 0x07)
                return Result.Fail<long>(GetErrorMessage($"Incorrect data type. Expected 7, received (Id): {arraySize}"));

            // we can use fixed position if ID and array size are fixed and will not change in the future
            return Result.Ok(EndianBitConverter.ToInt64(response.Payload, 3));
        }

        private static string GetErrorMessage(string error)
        {
            return "An error occured while parsing single parameter data ACK. " + error;
        }
    }
}
