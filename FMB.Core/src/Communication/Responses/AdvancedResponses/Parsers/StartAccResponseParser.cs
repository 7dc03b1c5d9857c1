/*
 * Checks a start response that must be exactly one byte long. A value of 0 means a memory
 * allocation failure, any other value is success, and a conversion exception gives the
 * invalid-response failure.
 */
using Configurator.Shared.Functional;
using ResourcesLibrary;
using SerialPortWrapper;
using System;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    internal sealed class StartAccResponseParser
    {
        private readonly AdvancedResponse _response;

        public StartAccResponseParser(AdvancedResponse response)
        {
            _response = response;
        }

        public Result GetValue()
        {
            // Both the declared length and the actual array length must be 1.
            if (_response.PayloadLength != 1 || _response.Payload.Length != 1)
                return Result.Fail(StaticLoc.AccStartInvalidLength);

            try
            {
                return EndianBitConverter.ToByte(_response.Payload) == 0 ? Result.Fail(StaticLoc.MemoryAllocateFail) : Result.Ok();
            }
            catch (Exception)
            {
                // ignored
            }
            return Result.Fail(StaticLoc.InvalidAccStartResponse);
        }
    }
}
