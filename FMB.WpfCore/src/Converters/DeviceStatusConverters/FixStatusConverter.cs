/*
 * Turns a status carrying the fix flag into localized text and keeps the status name; a missing
 * value stays null, and anything unparsable becomes Unknown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Maps the GNSS fix byte to text: 0 is no fix, 1 is a valid fix, anything else is unknown.
    /// </summary>
    public class FixStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not InternalStatus source)
            {
                return DependencyProperty.UnsetValue;
            }

            if (source.Value is null)
            {
                // A null value stays null, kept apart from the Unknown text used for bad input.
                return new InternalStatus(source.Name, null);
            }

            var statusString = StaticLoc.Unknown;
            // Parsing the text form accepts both numbers and strings. Negatives and values above
            // 255 fail here, and 2 to 255 fail in the switch, so both end as Unknown.
            if (byte.TryParse(source.Value.ToString(), out var fix))
            {
                statusString = fix switch
                {
                    0 => Translator.Translate("status.no_fix", "No fix"),
                    1 => Translator.Translate("status.fix", "Fix"),
                    _ => StaticLoc.Unknown,
                };
            }

            return new InternalStatus(source.Name, statusString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }
}
