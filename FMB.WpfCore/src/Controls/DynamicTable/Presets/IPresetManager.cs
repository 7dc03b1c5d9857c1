/*
 * Applies preset cells to a DataTable and builds a preset with a given id from table data. It also
 * maps requested parameter changes to an int-keyed value dictionary, using the Try pattern to
 * report whether that succeeded.
 */
using System.Collections.Generic;
using System.Data;
using Configuration.Generator.Shared.XmlModels.Presets;

namespace FMB.WpfCore.Controls.DynamicTable.Presets
{
    public interface IPresetManager
    {
        void UpdateTableData(DataTable tableData, List<Cell> presetCells);

        bool TryGetParametersChanges(List<PresetParameterToChange> parametersToChange, out Dictionary<int, object> parametersChanges);

        Preset GeneratePreset(int presetId, DataTable tableData);
    }
}
