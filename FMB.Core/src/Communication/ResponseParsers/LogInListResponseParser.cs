/*
 * Converts each 8-byte group into a ulong with EndianBitConverter, reading from index 0 of each
 * group, and returns the ids in input order. An empty input gives an empty collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SerialPortWrapper;

namespace FMB.Core.Communication.ResponseParsers
{
    public class LogInListResponseParser : ILogInListResponseParser
    {
        public ICollection<ulong> ParseIds(IEnumerable<byte[]> ids)
        {
            var idsCollection = new Collection<ulong>();
            foreach (var separatedId in ids)
            {
                var id = EndianBitConverter.ToUInt64(separatedId, 0);
                idsCollection.Add(id);
            }

            return idsCollection;
        }
    }
}
