/*
 * Converts a minute count to an hours-and-minutes integer in HHMM form and back.
 */
namespace FMB.Core.Converters.ConfigurationConverters
{
    public class IntToMinutesConverter : IConfigurationConverter
    {
        public object ConvertTo(object value)
        {
            int minutes = (int)value;
            // For example, 135 minutes gives 2 * 100 + 15 = 215, and ConvertBack turns 215 into 2
            // * 60 + 15 = 135.
            return minutes / 60 * 100 + minutes % 60;
        }

        public object ConvertBack(object value)
        {
            int minutes = (int)value;
            return minutes / 100 * 60 + minutes % 100;
        }
    }
}
