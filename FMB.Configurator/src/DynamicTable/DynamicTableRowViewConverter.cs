/*
 * Turns a DataGridCell into the value stored in its DataRow under the column's SortMemberPath,
 * which DynamicTable sets to the column name.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Data;

namespace FMB.Configurator.DynamicTable
{
    public class DynamicTableRowViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cell = value as DataGridCell;

            if (cell == null)
            {
                return null;
            }

            var rowView = cell.DataContext as DataRowView;

            // Cells whose row is not a DataRowView yield null instead of a value.
            if (rowView == null)
            {
                return null;
            }

            return rowView.Row[cell.Column.SortMemberPath];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotImplementedException();
        }
    }
}
