/*
 * Two converters turn a SIM status and a SIM-lock flag into visibility using the same checks: the
 * status must be Working and the flag must parse as a bool. Otherwise both collapse. The first
 * shows its element when the flag is true; the reverse shows its element when the flag is false.
 * Bound as a pair, they let exactly one of two elements appear for a working SIM.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Helpers;

namespace FMB.WpfCore.Converters.SimPinConverters
{
    public class SimStatusSimLockToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values == null)
                return Visibility.Collapsed;

            if (values.Length != 2)
                return Visibility.Collapsed;

            // An unset first binding is treated as Absent, and a null value becomes a null status.
            // Both cases collapse the control, as does any status other than Working.
            var simStatus = values[0] != DependencyProperty.UnsetValue
                ? (SimStatus?)values[0]
                : SimStatus.Absent;

            if (simStatus == null)
                return Visibility.Collapsed;
            if (simStatus is null or not SimStatus.Working)
                return Visibility.Collapsed;

            // The flag is read from its string form, so a bool or the strings "true" and "False"
            // parse in any letter case. Null or other text collapses the control whichever way it
            // would have gone.
            if (!bool.TryParse(values[1]?.ToString(), out bool simLockStatus))
                return Visibility.Collapsed;

            return simLockStatus ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Repeats the checks above with the flag's meaning reversed.
    /// </summary>
    public class SimStatusSimLockToVisibilityReverseMultiConverter : IMultiValueConverter
    {
        public object Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values == null)
                return Visibility.Collapsed;

            if (values.Length != 2)
                return Visibility.Collapsed;

            var simStatus = values[0] != DependencyProperty.UnsetValue
                ? (SimStatus?)values[0]
                : SimStatus.Absent;

            if (simStatus == null)
                return Visibility.Collapsed;
            if (simStatus is null or not SimStatus.Working)
                return Visibility.Collapsed;

            if (!bool.TryParse(values[1]?.ToString(), out bool simLockStatus))
                return Visibility.Collapsed;

            // A working SIM with the lock flag false is the only case that makes this converter
            // visible.
            return simLockStatus ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
