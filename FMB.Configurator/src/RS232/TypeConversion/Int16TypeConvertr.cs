/*
 * Turns any value into a short by parsing its text; null, non-numeric text and numbers outside
 * -32768 to 32767 all come back as a boxed zero.
 */
using FMB.Configurator.RS232;

namespace FMB.Configurator.RS232.TypeConversion
{
    public class Int16TypeConvertr : TypeConverterBase
    {
        #region Public fund

        public override object Convert(object value)
        {
            if (value == null)
            {
                return (short)0;
            }

            short convertedVal;
            // "40000" fails TryParse because it is out of range, so the result is 0 rather than an
            // exception.
            if (!short.TryParse(value.ToString(), out convertedVal))
            {
                return (short)0;
            }
            else
            {
                return convertedVal;
            }
        }

        #endregion
    }
}
