/*
 * Fills an empty DataTable from column-major data: one DataColumn per table column, then one row
 * per UI control of the first column, with columnItems[i][r] landing in column i of row r.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Configuration.Generator.Shared.XmlModels;
using FMB.WpfCore.Controls;

namespace FMB.WpfCore.Extensions;

public static class DynamicTableExtensions
{
    public static void FillColumnsAndRows(this DataTable dataTable, IList<TableControlColumn> columns, IList<ControlBase?[]> columnItems)
    {
        for (var i = 0; i < columns.Count; i++)
        {
            // A column whose items are all null gets the DataColumn default type; otherwise it
            // takes the runtime type of its first non-null item.
            var dataColumn = columnItems[i].All(x => x == null)
                ? new DataColumn(columns[i].Name)
                {
                    AllowDBNull = true
                }
                : new DataColumn(columns[i].Name, columnItems[i].First(x => x != null)!.GetType())
                {
                    AllowDBNull = true
                };
            
            dataTable.Columns.Add(dataColumn);
        }
        
        // The row count comes from columns[0].UiControls, so every columnItems array must be at
        // least that long.
        for (var i = 0; i < columns[0].UiControls.Count; i++)
        {
            var cells = new object[columns.Count];

            for (var j = 0; j < columns.Count; j++)
            {
                cells[j] = columnItems[j][i]!;
            }

            dataTable.Rows.Add(cells);
        }
    }
}
