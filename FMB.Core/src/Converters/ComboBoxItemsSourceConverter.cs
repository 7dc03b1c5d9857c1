/*
 * Builds combo box items from a list of objects that expose Id and Value properties, which are
 * read by reflection. Item 0 is always an empty placeholder. ConvertBack returns its input
 * unchanged, and a non-list input yields just an empty collection.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;
using FMB.Core.Factory.DynamicProperties;

namespace FMB.Core.Converters;

public sealed class ComboBoxItemsSourceConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		ObservableCollection<SelectableDynamicPropertyBase<int>> list = new();
		if (value is not IList pairs)
		{
			return list;
		}

		int index = 0;
		list.Add(new SelectableDynamicPropertyBase<int>(string.Empty, string.Empty)
		{
			PropertyId = "",
			Value = index
		});
		foreach (object pair in pairs)
		{
			// The index is counted before the skip checks, so each item's Value stays its 1-based
			// position in the source; for example, the third element still gets 3 when the second
			// was null.
			index++;
			if (pair == null)
			{
				continue;
			}

			string? pairId = pair.GetType().GetProperty("Id").GetValue(pair, null).ToString();
			string? pairValue = pair.GetType().GetProperty("Value").GetValue(pair, null).ToString();
			if (string.IsNullOrEmpty(pairId) || string.IsNullOrEmpty(pairValue))
			{
				continue;
			}

			// The Id is used only to drop blank entries; the display text also becomes the
			// PropertyId.
			list.Add(new SelectableDynamicPropertyBase<int>(string.Empty, pairValue)
			{
				PropertyId = pairValue,
				Value = index
			});
		}

		return list;
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		return value;
	}
}
