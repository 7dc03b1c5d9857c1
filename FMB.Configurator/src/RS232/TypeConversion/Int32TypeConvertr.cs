/*
 * Parses a value's text into an int, and returns a boxed zero when the value is null or the text
 * is not a valid 32-bit integer.
 */
namespace FMB.Configurator.RS232.TypeConversion
{
    public class Int32TypeConvertr : TypeConverterBase
    {
        #region Public functions

        public override object Convert(object value)
        {
            if (value == null)
            {
                return (int)0;
            }

            int convertedVal;
            if (!int.TryParse(value.ToString(), out convertedVal))
            {
                // For example, "3000000000" overflows int, so the result here is 0.
                return 0;
            }
            else
            {
                return convertedVal;
            }
        }

        #endregion
    }
}
