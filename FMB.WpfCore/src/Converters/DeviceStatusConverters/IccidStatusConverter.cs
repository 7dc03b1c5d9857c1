/*
 * Maps an IccidBindStatus value to its localized display text for a one-way binding. Any input
 * that is not an IccidBindStatus gives UnsetValue, so the binding falls back to its own default.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Enums;

namespace FMB.WpfCore.Converters.DeviceStatusConverters;

public class IccidStatusConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    if (value is not IccidBindStatus iccidBindStatus)
    {
      return DependencyProperty.UnsetValue;
    }

    return GetTranslation(iccidBindStatus);
  }

  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  {
    throw new NotImplementedException();
  }

  /// <summary>
  /// Only the six listed members have texts. Any other value, such as an integer cast to the enum,
  /// yields an empty string rather than UnsetValue.
  /// </summary>
  private static string GetTranslation(IccidBindStatus status)
  {
    return status switch
    {
      IccidBindStatus.NotBind => ResourcesLibrary.StaticLoc.NotBind,
      IccidBindStatus.Initializing => ResourcesLibrary.StaticLoc.Initializing,
      IccidBindStatus.Bind => ResourcesLibrary.StaticLoc.Bind,
      IccidBindStatus.Locked => ResourcesLibrary.StaticLoc.Locked,
      IccidBindStatus.ForcedLocked => ResourcesLibrary.StaticLoc.ForcedLocked,
      IccidBindStatus.Reading => ResourcesLibrary.StaticLoc.Reading,
      _ => string.Empty
    };
  }
}
