using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FMB.Core.Converters;

/// <summary>
/// Drives a target from one parameter's value, as ConvertBack of a messenger subscription: the
/// converter parameter lists the values, for example "1,2,5", and the target gets one result when
/// the parameter holds a listed value and the other when it does not.
/// </summary>
public abstract class ListedValueConverter : IValueConverter
{
    private readonly object _listed;
    private readonly object _notListed;

    protected ListedValueConverter(object listed, object notListed)
    {
        _listed = listed;
        _notListed = notListed;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        value != null && $"{parameter}".Replace(" ", "").Split(',').Contains(value.ToString()) ? _listed : _notListed;
}

public class ControlVisibilityConverter() : ListedValueConverter(Visibility.Visible, Visibility.Collapsed);

public class ControlInvisibilityConverter() : ListedValueConverter(Visibility.Collapsed, Visibility.Visible);

/// <summary>
/// Gives the Disabled flag: false (enabled) for a listed value.
/// </summary>
public class EnableControlConverter() : ListedValueConverter(false, true);

/// <summary>
/// Gives the Disabled flag: true for a listed value.
/// </summary>
public class DisableControlConverter() : ListedValueConverter(true, false);
