/*
 * Sets a control's visibility from the same "id:values AND/OR id:values" parameter syntax and
 * string comparison against PropertyVault's current values. Convert passes the value through. A
 * null value or parameter leaves the control visible.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Core.Factory;

namespace FMB.Core.Converters;

public class ValueControlVisibilityConverter : IValueConverter
{
    public object Convert(
                          object value,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
    {
        return value;
    }

    public object ConvertBack(
                              object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        if (value == null)
        {
            return Visibility.Visible;
        }

        if (parameter == null)
        {
            return Visibility.Visible;
        }

        Dictionary<int, object> currentValues =
            PropertyVault.Default.GetCurrentValues().Value;
        Dictionary<int, string> configParameters = ParseValues((string)parameter);

        // Any "OR" in the parameter makes the whole expression OR, whatever other separators it
        // has.
        if (parameter.ToString().Contains("OR"))
        {
            return ProcessOrLogic(currentValues, configParameters);
        }

        return ProcessAndLogic(currentValues, configParameters);
    }

    private Visibility ProcessAndLogic(Dictionary<int, object> currentValues, Dictionary<int, string> configParameters)
    {
        foreach (KeyValuePair<int, string> item in configParameters)
        {
            // With AND, a property that has a current value outside its listed values collapses
            // the control, while a property with no current value is ignored. For example,
            // "3:1,2AND5:0" with property 3 = 4 collapses.
            if (currentValues.ContainsKey(item.Key)
                && !item.Value.Split(',').Contains(currentValues[item.Key].ToString()))
            {
                return Visibility.Collapsed;
            }
        }

        return Visibility.Visible;
    }

    private Visibility ProcessOrLogic(Dictionary<int, object> currentValues, Dictionary<int, string> configParameters)
    {
        foreach (KeyValuePair<int, string> item in configParameters)
        {
            if (currentValues.ContainsKey(item.Key)
                && item.Value.Split(',').Contains(currentValues[item.Key].ToString()))
            {
                // With OR, the first property whose current value is listed makes the control
                // visible.
                return Visibility.Visible;
            }
        }

        // No match, or no parsable clause, collapses the control.
        return Visibility.Collapsed;
    }

    private Dictionary<int, string> ParseValues(string parameter)
    {
        Dictionary<int, string> parsedNames = new();

        // Removing spaces before splitting on "AND" and "OR" lets the parameter be written with
        // spacing.
        string[] configParameters = parameter.Replace(" ", "").Split(new[] { "AND", "OR" }, StringSplitOptions.None);


        foreach (string item in configParameters)
        {
            string[] nameParam = item.Split(':', StringSplitOptions.None);

            // Malformed clauses are dropped, and the first list given for a repeated id wins.
            if (nameParam.Length == 2 &&
                int.TryParse(nameParam[0], out int propertyId) &&
                !parsedNames.ContainsKey(propertyId))
            {
                parsedNames.Add(propertyId, nameParam[1].Trim());
            }
        }

        return parsedNames;
    }
}
