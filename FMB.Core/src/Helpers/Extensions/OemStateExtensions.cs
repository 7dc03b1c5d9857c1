/*
 * Extracts an OemState from an internal status value, which carries the state in the upper 16 bits
 * of a 32-bit number.
 */
using FMB.Core.Helpers.Enums;
using System;
using System.Linq;
using System.Text;

namespace FMB.Core.Helpers.Extensions
{
    public static class OemStateExtensions
    {
        public static bool TryParseFromInternalStatus(this object internalStatusValue, out OemState oemState)
        {
            oemState = OemState.None;

            if (internalStatusValue is uint status && TryParseFromInternalStatusValue(status, out _, out oemState))
                return true;

            // Input that is not a uint is formatted and parsed as text; a zero status counts as
            // success and leaves OemState.None.
            if (!uint.TryParse($"{internalStatusValue}", out uint value)) return false;

            if (value == 0)
                return true;

            // BitConverter uses machine byte order; on little-endian hardware 0x00050001 gives
            // bytes 01 00 05 00, and skipping two leaves 05 00, which reads as 5.
            var convertedValue = BitConverter.ToInt16(BitConverter.GetBytes(value).Skip(2).Take(2).ToArray());

            // Enum.TryParse on a numeric string succeeds for any number in range, even one not
            // declared in OemState.
            return Enum.TryParse($"{convertedValue}", out oemState);
        }

        public static bool TryParseFromInternalStatusValue(this uint value, out byte[] bytes, out OemState oemState)
        {
            try
            {
                bytes = BitConverter.GetBytes(value);

                oemState = (OemState)BitConverter.ToInt16(bytes.Skip(2).Take(2).ToArray());
                return true;
            }
            catch
            {
                bytes = Array.Empty<byte>();

                oemState = OemState.None;

                return false;
            }
        }
    }
}
