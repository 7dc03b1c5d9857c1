/*
 * Converts raw byte-array ids into a collection of unsigned 64-bit values.
 */
using System.Collections.Generic;

namespace FMB.Core.Communication.ResponseParsers
{
    public interface ILogInListResponseParser
    {
        ICollection<ulong> ParseIds(IEnumerable<byte[]> ids);
    }
}
