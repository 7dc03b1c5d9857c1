/*
 * Turns any value into a UInt16 by parsing its ToString text, and yields zero when parsing fails.
 */
using System;

namespace FMB.Configurator.RS232.TypeConversion
{
    public class UInt16TypeConvertr: TypeConverterBase
    {
        public override object Convert(object value)
        {
            // Null also maps to zero rather than throwing.
            if (value == null) return (UInt16)0;

            UInt16 result;

            // Text such as "70000", "-1" or "abc" fails parsing here.
            if (!UInt16.TryParse(value.ToString(), out result)) return (UInt16)0;

            return result;
        }

    }
}
