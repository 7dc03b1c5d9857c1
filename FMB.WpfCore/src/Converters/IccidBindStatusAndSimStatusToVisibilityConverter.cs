/*
 * Shows an element only when ICCID binding is absent or has failed and at least one of the two SIM
 * slots reports Working.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;

namespace FMB.WpfCore.Converters;

public class IccidBindStatusAndSimStatusToVisibilityConverter: IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object? parameter, CultureInfo culture)
    {
        // Needs at least three values: bind status, SIM 1 and SIM 2. A null or
        // DependencyProperty.UnsetValue entry collapses the element before the casts below, which
        // would throw on it.
        if (values[0]==null || values[1]==null || values[2]==null || values[0]==DependencyProperty.UnsetValue || values[1]==DependencyProperty.UnsetValue || values[2]==DependencyProperty.UnsetValue)
        {
            return Visibility.Collapsed;
        }
        var bindStatus = (IccidBindStatus)values[0];
        var sim1Status = (SimStatus)values[1];
        var sim2Status = (SimStatus)values[2];
        // Other bind statuses, or neither SIM Working, fall through to Collapsed.
        if (bindStatus==IccidBindStatus.NotBinded || bindStatus==IccidBindStatus.Failure)
        {
            if (sim1Status == SimStatus.Working || sim2Status == SimStatus.Working)
            {
                return Visibility.Visible;
            }
        }
        
        return Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
