/*
 * PresetManager moves preset data between a DataTable of control cells and Preset objects. Cells
 * are addressed by row and column index, and TableLabelControl cells are skipped when a preset is
 * built. Writing a preset back through UpdateTableData therefore only works if the table has the
 * same layout it had when the preset was generated. TryGetParametersChanges turns a list of
 * parameter changes into a dictionary keyed by parameter Id.
 */
using System.Collections.Generic;
using System.Data;
using Configuration.Generator.Shared.XmlModels.Presets;
using FMB.WpfCore.Controls.DynamicTable;


namespace FMB.WpfCore.Controls.DynamicTable.Presets
{
    public class PresetManager : IPresetManager
    {
        /// <summary>
        /// A null cell list leaves the table unchanged. Each cell's Row and Column must be valid
        /// indexes into tableData. An entry that is not a ControlBase is skipped.
        /// </summary>
        public void UpdateTableData(DataTable tableData, List<Cell> presetCells) {
            if (presetCells == null)
                return;

            foreach (Cell cell in presetCells) {
                if (tableData.Rows[cell.Row][cell.Column] is ControlBase controlBase) {
                    controlBase.UpdateValue(cell.Value);
                }
            }
        }

        public bool TryGetParametersChanges(List<PresetParameterToChange> parametersToChange, out
            Dictionary<int, object> parametersChanges) {
            // A null list returns false with a null dictionary. An empty list returns true with an
            // empty dictionary.
            if (parametersToChange == null) {
                parametersChanges = null;
                return false;
            }

            Dictionary<int, object> changesDictionary = new Dictionary<int, object>();

            foreach (PresetParameterToChange parameter in parametersToChange) {
                // The first entry wins for each Id. Entries (5,"a") and (5,"b") give {5:"a"}.
                if (!changesDictionary.ContainsKey(parameter.Id)) {
                    changesDictionary.Add(parameter.Id, parameter.ToValue);
                }
            }

            parametersChanges = changesDictionary;
            return true;
        }

        /// <summary>
        /// Records every non-label ControlBase cell as a Cell holding its position and the string
        /// form of its current value. Row and column are the table's own indexes.
        /// </summary>
        public Preset GeneratePreset(int presetId, DataTable tableData) {
            Preset preset = new Preset {
                Id = presetId,
                Cells = new List<Cell>()
            };

            for (int row = 0; row < tableData.Rows.Count; row++) {
                DataRow dataRow = tableData.Rows[row];

                for (int column = 0; column < dataRow.ItemArray.Length; column++) {
                    object cell = dataRow.ItemArray[column];

                    if (cell is ControlBase controlBase && cell.GetType() != typeof(TableLabelControl)) {
                        preset.Cells.Add(new Cell {
                            Row = row,
                            Column = column,
                            Value = controlBase.Property.GetValue().ToString()
                        });
                    }
                }
            }

            return preset;
        }
    }
}
