/*
 * Shows the SIM toggle only when the binding supplies three values: a selected SimPinModel and two
 * SIM models. Neither SIM may be absent, and at least one must be active. Every failed check
 * collapses the control.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.WpfCore.InternalStatuses;

namespace FMB.WpfCore.Converters.SimPinConverters
{
  public class SimCanToggleToVisibilityMultiConverter : IMultiValueConverter
  {
    public object Convert(object?[]? values, Type targetType, object? parameter, CultureInfo culture)
    {
      if (values == null)
        return Visibility.Collapsed;

      if (values.Length != 3)
        return Visibility.Collapsed;

      // "as" turns a missing or non-model selection into null, which collapses the control only
      // after the two SIM checks.
      var selectedSim = values[0] as SimPinModel;
      if (values[1] is not SimPinModel sim1 || values[2] is not SimPinModel sim2)
        return Visibility.Collapsed;

      if (sim1.SimStatus == Core.Helpers.SimStatus.Absent || sim2.SimStatus == Core.Helpers.SimStatus.Absent)
        return Visibility.Collapsed;

      if (!sim1.Active && !sim2.Active)
        return Visibility.Collapsed;

      if (selectedSim == null)
        return Visibility.Collapsed;

      return Visibility.Visible;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
