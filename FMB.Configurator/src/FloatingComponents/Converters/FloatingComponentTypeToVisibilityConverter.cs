/*
 * Shows the floating panel only for the Settings, Language, Maintenance and Update component
 * types; null and every other value collapse it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Events;

namespace FMB.Configurator.FloatingComponents.Converters
{
    public class FloatingComponentTypeToVisibilityConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // Non-null input must unbox to FloatingComponentType; other boxed types make this cast
            // throw.
            switch ((FloatingComponentType)value)
            {
                case FloatingComponentType.Settings:
                case FloatingComponentType.Language:
                case FloatingComponentType.Maintenance:
                case FloatingComponentType.Update:
                    return Visibility.Visible;
                // None and any unlisted value fall here.
                default:
                    return Visibility.Collapsed;
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding is one-way; converting back throws.
            throw new NotImplementedException();
        }
    }
}
