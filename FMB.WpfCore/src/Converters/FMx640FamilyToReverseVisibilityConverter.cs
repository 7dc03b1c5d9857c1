/*
 * Makes the same decision as the firmware-gated variant, but is stricter for the 640 family: any
 * device whose type matches the family pattern is hidden whatever its firmware. Other devices are
 * shown when a StatusProtocolFeatures parameter is supported. A string parameter hides them when
 * one of its pipe-separated tokens is among the device's hardware options.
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

public class FMx640FamilyToReverseVisibilityConverter: IValueConverter
{
    /// <summary>
    /// Matches F, M, any single character, then 640, with the letters in either case and the
    /// pattern anchored at both ends.
    /// </summary>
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

        if (FMx640regex.IsMatch(currentDevice.FmType))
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
