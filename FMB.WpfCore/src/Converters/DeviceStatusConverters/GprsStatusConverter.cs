/*
 * Turns an InternalStatus that holds a GPRS state into a new InternalStatus with the same Name and
 * localized text: 0 becomes deactivated and 1 becomes activated. Any other number, or text that
 * does not parse, gets the unknown text. A null or non-InternalStatus input gives UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class GprsStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (value is not InternalStatus internalStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            if (internalStatus.Value == null)
            {
                // The name is kept and the value is passed on as null, so the row still shows its
                // label with no state text.
                return new InternalStatus(internalStatus.Name, null);
            }

            var gprsStatus = ResourcesLibrary.StaticLoc.EcatCme_Unknown;
            // Parsing the ToString form accepts a boxed byte, an int or a string. For example, 2
            // parses but matches neither branch, and "abc" does not parse, so both keep the
            // unknown text.
            if (byte.TryParse(internalStatus.Value.ToString(), out var status))
            {
                if (status == 0)
                {
                    gprsStatus = ResourcesLibrary.StaticLoc.Deactivated;
                }

                if (status == 1)
                {
                    gprsStatus = ResourcesLibrary.StaticLoc.Activated;
                }
            }

            return new InternalStatus(internalStatus.Name, gprsStatus);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
