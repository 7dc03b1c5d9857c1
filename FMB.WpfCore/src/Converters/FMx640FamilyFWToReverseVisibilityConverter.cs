/*
 * Hides device-dependent elements, defaulting to Collapsed when no device or no parameter is
 * bound. A CurrentDevice passes three gates in order. First, 640-family devices on firmware below
 * the capture-log minimum are hidden. Next, a supported StatusProtocolFeatures parameter shows the
 * element. Last, a string parameter hides it when a pipe-separated token names a hardware option.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Conventions;
using FMB.Core.Device;

namespace FMB.WpfCore.Converters;

public class FMx640FamilyFWToReverseVisibilityConverter: IValueConverter
{
    /// <summary>
    /// Parses as 1.2.19, so firmware 1.2.18 compares lower and hides the element.
    /// </summary>
    private readonly Version _minFMx6xxFwVersionForCaptureLog = new("01.02.19");
    
    private readonly Regex FMx640regex = new("^[F|f][M|m].640$");
    
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value == null || parameter == null)
        {
            return Visibility.Collapsed;
        }

        if (value is not CurrentDevice currentDevice)
        {
            return Visibility.Collapsed;
        }

        if (FMx640regex.IsMatch(currentDevice.FmType) &&
            currentDevice.FirmwareVersion < _minFMx6xxFwVersionForCaptureLog)
        {
            return Visibility.Collapsed;
        }

        
        if (parameter is StatusProtocolFeatures flag)
        {
            if (currentDevice.StatusProtocolFeatures.HasFlag(flag))
            {
                return Visibility.Visible;
            }
        }

        var sParam = parameter as string;
        if (sParam == null)
        {
            return Visibility.Visible;
        }
        // Matching ignores case: parameter "a|B" hides the element when the options include "A" or
        // "b".
        if (sParam.Split('|').Any(param => currentDevice.HardwareInfo.HardwareOptionValues.Contains(param, StringComparer.InvariantCultureIgnoreCase)))
        {
            return Visibility.Collapsed;
        }
        return Visibility.Visible;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
