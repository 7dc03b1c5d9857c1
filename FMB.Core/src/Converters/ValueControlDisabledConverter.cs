/*
 * Decides whether a value-dependent control is disabled from a binding parameter such as "3:1,2
 * AND 5:0". The parameter is parsed into a map from property id to comma-separated allowed values,
 * and each allowed value is compared as a string with the ToString of the current values in
 * PropertyVault. Convert passes the value through. A null value or parameter gives false, which
 * leaves the control enabled.
 */
using System.Globalization;
using System.Windows.Data;
using FMB.Core.Factory;

namespace FMB.Core.Converters;

/// <summary>
/// The real logic is in ConvertBack. Its result is the control's Disabled value: with OR the control
/// is enabled (false) when any listed property currently holds one of its listed values; with AND
/// when every listed property that has a current value does.
/// </summary>
public class ValueControlDisabledConverter : IValueConverter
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
            return false;
        }

        if (parameter == null)
        {
            return false;
        }

        // The current values are read again on every call, so the result follows the latest device
        // state.
        Dictionary<int, object> currentValues = PropertyVault.Default.GetCurrentValues().Value;
        Dictionary<int, string> configParameters = ParseValues((string)parameter);

        // Any "OR" in the text selects OR logic for every clause, so a mixed "1:0 AND 2:1 OR 3:5"
        // is evaluated as all OR.
        if (parameter.ToString().Contains("OR"))
        {
            return ProcessOrLogic(currentValues, configParameters);
        }
        return ProcessAndLogic(currentValues, configParameters);
    }

    private bool ProcessAndLogic(Dictionary<int, object> currentValues, Dictionary<int, string> configParameters)
    {
        foreach (KeyValuePair<int, string> item in configParameters)
        {
            // A property with no current value is skipped and can never disable the control.
            if (currentValues.ContainsKey(item.Key)
                && !item.Value.Split(',').Contains(currentValues[item.Key].ToString()))
            {
                return true;
            }
        }

        return false;
    }

    private bool ProcessOrLogic(Dictionary<int, object> currentValues, Dictionary<int, string> configParameters)
    {
        foreach (KeyValuePair<int, string> item in configParameters)
        {
            if (currentValues.ContainsKey(item.Key)
                && item.Value.Split(',').Contains(currentValues[item.Key].ToString()))
            {
                return false;
            }
        }

        // Reached when nothing matched, including when parsing produced no clauses, so an
        // unparsable parameter disables the control under OR but leaves it enabled under AND.
        return true;
    }

    private Dictionary<int, string> ParseValues(string parameter)
    {
        Dictionary<int, string> parsedNames = new();
        // Spaces are removed first, so "3: 1, 2 AND 5:0" splits into "3:1,2" and "5:0".
        string[] configParameters = parameter.Replace(" ", "").Split(new[] { "AND", "OR" }, StringSplitOptions.None);

        foreach (string item in configParameters)
        {
            string[] nameParam = item.Split(':', StringSplitOptions.None);

            // A clause without exactly one colon or with a non-numeric id is dropped, and a
            // repeated id keeps its first value list.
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
