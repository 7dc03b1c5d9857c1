/*
 * Parses a value's text into a uint, and gives a boxed zero for null, for non-numeric text or for
 * anything out of range.
 */
namespace FMB.Configurator.RS232.TypeConversion
{
    public class UInt32TypeConvertr : TypeConverterBase
    {
        #region Public functions

        public override object Convert(object value)
        {
            if (value == null)
            {
                return (uint)0;
            }

            uint convertedVal;
            // Negative input such as "-1" fails TryParse here, so it becomes 0 instead of wrapping
            // around.
            if (!uint.TryParse(value.ToString(), out convertedVal))
            {
                return (uint)0;
            }
            else
            {
                return convertedVal;
            }
        }

        #endregion
    }
}
