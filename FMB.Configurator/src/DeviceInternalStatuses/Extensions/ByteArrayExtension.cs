/*
 * Extension that copies a slice of a byte array into a new array of exactly the requested length.
 */
using System;

namespace FMB.Configurator.DeviceInternalStatuses.Extensions
{
    public static class ByteArrayExtension
    {
        public static byte[] SubArray(this byte[] bytes, int startIndex, int length)
        {
            byte[] NewBytes = new byte[length];
            // BlockCopy throws if the slice runs past the source end, e.g. start 4 with length 4
            // on a 6-byte array.
            Buffer.BlockCopy(bytes, startIndex, NewBytes, 0, length);
            return NewBytes;
        }
    }
}
