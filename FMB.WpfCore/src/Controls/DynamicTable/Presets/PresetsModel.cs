/*
 * Holds the state of the presets dialog: the presets found on disk, those whose id matches the
 * current table, the table being edited, the chosen preset, and the name and folder used for
 * saving. Each property raises change notifications through SetProperty.
 */
using Configuration.Generator.Shared.XmlModels.Presets;
using FMB.Core.Helpers.Enums;
using System.Collections.Generic;
using System.Data;
using WPF.Base;

namespace FMB.WpfCore.Controls.DynamicTable.Presets;

public class PresetsModel : Model
{
    private List<Preset> _listOfMatchingPresets;
    private List<Preset> _listOfPresets;
    private string _newPresetName;
    private int _presetId;
    private string _presetsSettingsPath;
    private Preset _selectedPreset;
    private DataTable _tableData;
    private PresetNotification _viewType;
    private bool _visible;

    /// <summary>
    /// Both lists start empty rather than null, which Reset and the later filtering rely on.
    /// </summary>
    public PresetsModel()
    {
        ListOfPresets = new List<Preset>();
        ListOfMatchingPresets = new List<Preset>();
    }

    public PresetNotification ViewType
    {
        get => _viewType;
        set => SetProperty(ref _viewType, value);
    }

    public bool Visible
    {
        get => _visible;
        set => SetProperty(ref _visible, value);
    }

    public string NewPresetName
    {
        get => _newPresetName;
        set => SetProperty(ref _newPresetName, value);
    }

    public List<Preset> ListOfPresets
    {
        get => _listOfPresets;
        set => SetProperty(ref _listOfPresets, value);
    }

    public List<Preset> ListOfMatchingPresets
    {
        get => _listOfMatchingPresets;
        set => SetProperty(ref _listOfMatchingPresets, value);
    }

    public Preset SelectedPreset
    {
        get => _selectedPreset;
        set => SetProperty(ref _selectedPreset, value);
    }

    public int PresetId
    {
        get => _presetId;
        set => SetProperty(ref _presetId, value);
    }

    public DataTable TableData
    {
        get => _tableData;
        set => SetProperty(ref _tableData, value);
    }

    public string PresetsSettingsPath
    {
        get => _presetsSettingsPath;
        set => SetProperty(ref _presetsSettingsPath, value);
    }

    /// <summary>
    /// Clears both lists in place, keeping the same instances, and blanks the other fields.
    /// ViewType and Visible are left as they are, so the caller sets those after a reset.
    /// </summary>
    public void Reset()
    {
        ListOfPresets.Clear();
        ListOfMatchingPresets.Clear();

        NewPresetName = string.Empty;
        PresetsSettingsPath = string.Empty;
        SelectedPreset = null;
        TableData = null;
        PresetId = 0;
    }
}
