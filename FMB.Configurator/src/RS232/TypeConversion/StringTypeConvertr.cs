/*
 * Returns the value's ToString text, using an empty string for null so that callers never receive
 * null.
 */
namespace FMB.Configurator.RS232.TypeConversion
{
    public class StringTypeConvertr : TypeConverterBase
    {
        #region Public functions

        public override object Convert(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        #endregion
    }
}
