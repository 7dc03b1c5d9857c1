using Configurator.Shared.Functional;
using System;
using System.Linq;

namespace FMB.Core.Communication.Responses.AdvancedResponses.Parsers
{
    /// <summary>
    /// Extracts 64 bits from the response, reverses their byte order and converts them to ulong
    /// </summary>
    public static class TetraBitsParser
    {
        /// <summary>
        /// Skips the 2-byte ID and 1-byte size, then reverses the rest and converts it to ulong.
        /// </summary>
        public static Result<ulong> Parse(AdvancedResponse response)
        {
            // Format is: ParameterID|Array size|Payload
            // So we take only payload
            var correctParameter = response.Payload[3..];
            var bytes = correctParameter.Reverse().ToArray();
            try
            {
                // ToUInt64 needs at least 8 bytes after reversal, otherwise it throws and the
                // exception message becomes the Fail.
                return Result.Ok(BitConverter.ToUInt64(bytes));
            }
            catch (Exception e)
            {
                return Result.Fail<ulong>(e.Message);
            }
        }
    }
}
