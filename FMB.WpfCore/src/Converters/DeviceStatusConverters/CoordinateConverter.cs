/*
 * Turns a device status holding a latitude or longitude into display text, keeping the status name
 * and replacing only its value. Subclasses set the allowed magnitude. Convert checks the input
 * type, then null, then convertibility, parsing and range, in that order, and every failure gives
 * an Unknown value instead of an exception.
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
    /// Shows a coordinate in degrees with up to seven decimals; a value outside the converter's
    /// range, or one that is not a number, shows as unknown.
    /// </summary>
    public abstract class CoordinateConverter : IValueConverter
    {
        private readonly double _limit;

        protected CoordinateConverter(double limit)
        {
            _limit = limit;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not InternalStatus source)
            {
                // Anything that is not a status yields UnsetValue, so WPF treats the binding as
                // producing no value.
                return DependencyProperty.UnsetValue;
            }

            if (source.Value is null)
            {
                return new InternalStatus(source.Name, null);
            }

            if (source.Value is not IConvertible convertible)
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            double degrees;
            try
            {
                // Invariant culture makes a string such as "54.5" parse the same on every machine;
                // a non-numeric string throws and ends in the catch below.
                degrees = convertible.ToDouble(CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            // NaN fails every comparison, so it needs its own test, while infinities fall outside
            // any finite limit; with limit 90, 90 shows as "90" and 90.0001 as Unknown.
            if (double.IsNaN(degrees) || degrees < -_limit || degrees > _limit)
            {
                return new InternalStatus(source.Name, StaticLoc.Unknown);
            }

            // The format drops trailing zeros and rounds past seven places: 12.345678912 gives
            // "12.3456789" and 5.0 gives "5".
            return new InternalStatus(source.Name, degrees.ToString("0.#######", CultureInfo.InvariantCulture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotImplementedException();
    }

    /// <summary>
    /// Latitude: -90 to 90 degrees.
    /// </summary>
    public class LatitudeConverter() : CoordinateConverter(90);

    /// <summary>
    /// Longitude: -180 to 180 degrees.
    /// </summary>
    public class LongitudeConverter() : CoordinateConverter(180);
}
