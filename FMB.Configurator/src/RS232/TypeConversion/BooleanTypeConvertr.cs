/*
 * Turns any value into a bool by matching its text against a fixed set of spellings, so null and
 * any text it does not recognise both give false.
 */
namespace FMB.Configurator.RS232.TypeConversion
{
    public class BooleanTypeConvertr : TypeConverterBase
    {
        #region Public fund

        public override object Convert(object value)
        {
            if (value == null)
            {
                return false;
            }
            switch (value.ToString())
            {
                case "False":
                case "false":
                case "off":
                case "Off":
                case "0":
                    return false;
                // Only these exact casings count as true, so "TRUE" or "yes" falls through to the
                // default and gives false.
                case "True":
                case "true":
                case "On":
                case "on":
                case "1":
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
