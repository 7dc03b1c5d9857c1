/*
 * Base for preset events, carrying a preset id, a PresetNotification kind and the preset's
 * DataTable.
 */
using FMB.Core.Helpers.Enums;
using System.Data;

namespace FMB.Core.Communication.Events.Presets;

public abstract class PresetsEventArgs : EventArgs
{
    public int PresetId { get; set; }

    public PresetNotification Type { get; set; }

    public DataTable PresetData { get; set; }
}
