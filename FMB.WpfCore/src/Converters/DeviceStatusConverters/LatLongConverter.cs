/*
 * Combines two InternalStatus bindings, latitude first and longitude second (held in
 * chargeStatus), into one InternalStatus labelled with the localized latitude/longitude name. The
 * value is a "lat, long" string. When either input is not a boxed double or is out of range, the
 * label is kept with a null value. A missing or wrongly typed binding gives UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;

namespace FMB.WpfCore.Converters.DeviceStatusConverters
{
    public class LatLongConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] == null || values[1] == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (values[0] is not InternalStatus internalStatus || values[1] is not InternalStatus chargeStatus)
            {
                return DependencyProperty.UnsetValue;
            }

            // Both values must be boxed doubles exactly. A float, an int or a numeric string fails
            // the "is double" test and produces the null-value result.
            if (internalStatus.Value == null || chargeStatus.Value == null || !(internalStatus.Value is double) ||
                !(chargeStatus.Value is double))
            {
                return new InternalStatus(ResourcesLibrary.StaticLoc.LatitudeLongitude, null);
            }

            var latitude = (double)internalStatus.Value;

            // Latitude must lie in the inclusive range -90..90 and longitude in -180..180. For
            // example, 91 or -180.5 in the wrong slot gives the null-value result.
            if (latitude is < -90 or > 90)
            {
                return new InternalStatus(ResourcesLibrary.StaticLoc.LatitudeLongitude, null);
            }

            var longitude = (double)chargeStatus.Value;

            if (longitude is < -180 or > 180)
            {
                return new InternalStatus(ResourcesLibrary.StaticLoc.LatitudeLongitude, null);
            }

            // Invariant culture keeps the dot as the decimal mark, so it cannot be confused with
            // the comma separator. Up to seven decimals are kept and trailing zeros are dropped,
            // so 54.68720 and 25.12345678 become "54.6872, 25.1234568".
            var latLong = string.Format(CultureInfo.InvariantCulture, "{0:0.#######}, {1:0.#######}",
                latitude,
                longitude);

            return new InternalStatus(ResourcesLibrary.StaticLoc.LatitudeLongitude, latLong);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
