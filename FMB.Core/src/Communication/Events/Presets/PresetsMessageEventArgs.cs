/*
 * Concrete preset event. SavePreset and LoadPreset fix the kind to Save or Load and pass the id
 * and table through unchanged, while the public constructor accepts any kind.
 */
using FMB.Core.Helpers.Enums;
using System.Data;

namespace FMB.Core.Communication.Events.Presets;

public class PresetsMessageEventArgs : PresetsEventArgs
{
    public PresetsMessageEventArgs(PresetNotification type, int presetId, DataTable presetData)
    {
        PresetId = presetId;
        PresetData = presetData;
        Type = type;
    }

    public static PresetsMessageEventArgs SavePreset(int presetId, DataTable presetData)
    {
        return new PresetsMessageEventArgs(PresetNotification.Save, presetId, presetData);
    }

    public static PresetsMessageEventArgs LoadPreset(int presetId, DataTable presetData)
    {
        return new PresetsMessageEventArgs(PresetNotification.Load, presetId, presetData);
    }
}
