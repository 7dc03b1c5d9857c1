namespace FMB.Core.Converters.ConfigurationConverters
{
    /// <summary>
    /// Converts a parameter's stored value to the form it is shown and edited in, and back.
    /// </summary>
    public interface IConfigurationConverter
    {
        object ConvertTo(object value);

        object ConvertBack(object value);
    }
}
