/*
 * Identity configuration converter: both directions return the value unchanged.
 */
namespace FMB.Core.Converters.ConfigurationConverters
{
    public class DefaultConverter : IConfigurationConverter
    {
        public object ConvertTo(object value)
        {
            return value;
        }

        public object ConvertBack(object value)
        {
            return value;
        }
    }
}
