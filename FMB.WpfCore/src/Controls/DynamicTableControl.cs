/*
 * Turns a table model into a DataTable of generated controls. Each column has one control per row
 * and the columns are filled into the table. Before anything is built, the columns must all have
 * the same non-zero row count and unique names; while building, each column's non-null controls
 * must all share one type. Any failure shows an error dialog and returns an empty table named
 * "EMPTY".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core;
using FMB.Core.EventMessenger;
using FMB.WpfCore.Controls.Dependencies;
using FMB.WpfCore.Extensions;

namespace FMB.WpfCore.Controls;

public class DynamicTableControl : ControlBase
{
    /// <summary>
    /// Resolved once, when the type is first used, and shared by every table.
    /// </summary>
    private static readonly IVisibilityDependence VisibilityDependence = ResourceLocator.GetInstance<IVisibilityDependence>();

    private DataTable _dataTable;
    private int _presetId;

    public override ControlType ControlType => ControlType.GenericTable;

    public DataTable DataTable { get => _dataTable; set => SetProperty(ref _dataTable, value); }

    public int PresetId { get => _presetId; set => SetProperty(ref _presetId, value); }

    public static DynamicTableControl Create(TableControl tableControl)
    {
        return new DynamicTableControl
        {
            DataTable = GenerateDataTable(tableControl),
            PresetId = tableControl.PresetId
        };
    }

    private static DataTable GenerateDataTable(TableControl table)
    {
        if (!ColumnsRowCountIsValid(table.Columns))
        {
            DialogPublisher.ShowError("Unable to load table.\nInvalid columns amounts of items (must be equal and not empty). \nColumn Names: \n" + GetColumnNamesToString(table.Columns));
            return new DataTable("EMPTY");
        }

        if (!ColumnNamesAreUnique(table.Columns))
        {
            DialogPublisher.ShowError("Unable to load table.\nTable column names must be unique. \nColumn Names: \n" + GetColumnNamesToString(table.Columns));
            return new DataTable("EMPTY");
        }

        // The row count comes from the first column; the check above has already made every
        // column's count equal to it.
        var rows = table.Columns[0].UiControls.Count;

        var tableControls = new ControlBase[table.Columns.Count][];

        for (var index = 0; index < table.Columns.Count; index++)
        {
            tableControls[index] = new ControlBase[rows];
            for (var i = 0; i < rows; i++)
            {
                // Passes no I/O infos. A null result is kept in its cell and gets no visibility
                // wiring.
                var control = Generators.GenerateControlByType(table.Columns[index].UiControls[i], Array.Empty<IoInfo>(), true);
                if (control != null)
                {
                    VisibilityDependence.OnControl(table.Columns[index].UiControls[i], control);
                }

                tableControls[index][i] = control;
            }

            // Checked as soon as a column is built, so an error stops the build before the later
            // columns are generated.
            if (!ColumnsTypeIsValid(tableControls[index]))
            {
                DialogPublisher.ShowError("Unable to load table.\nInvalid column items control types(must be equal). \nColumn Name: \n" + table.Columns[index].Name);
                return new DataTable("EMPTY");
            }
        }

        var dt = new DataTable();

        // Load mode holds back notifications, index upkeep and constraint checks until
        // EndLoadData.
        dt.BeginLoadData();
        dt.FillColumnsAndRows(table.Columns, tableControls);
        dt.EndLoadData();

        return dt;
    }

    /// <summary>
    /// Rejects an empty column list or an empty first column. Counts of 3, 3, 2 give two distinct
    /// values, so the check fails.
    /// </summary>
    private static bool ColumnsRowCountIsValid(IList<TableControlColumn> columns)
    {
        if (columns.Count == 0 || columns[0].UiControls.Count <= 0)
        {
            return false;
        }

        return columns.Select(x => x.UiControls.Count).Distinct().Count() == 1;
    }

    private static bool ColumnNamesAreUnique(ICollection<TableControlColumn> columns)
    {
        // Uses default string equality, so names that differ only in case count as different.
        return columns.Select(x => x.Name).Distinct().Count() == columns.Count;
    }

    private static bool ColumnsTypeIsValid(ControlBase[] columnItems)
    {
        // A column made only of null controls passes.
        if (columnItems.All(x => x == null))
        {
            return true;
        }

        return columnItems.Where(x => x != null).Select(x => x.GetType()).Distinct().Count() == 1;
    }

    private static string GetColumnNamesToString(IEnumerable<TableControlColumn> columns)
    {
        var textBuilder = new StringBuilder();

        foreach (var column in columns)
        {
            textBuilder.AppendLine(column.Name);
        }

        return textBuilder.ToString();
    }
}
