namespace FMB.Core.Helpers.Enums;

/// <summary>
/// How the presets view opens: loading picks a preset from a modal list, saving asks for a name in
/// a pop-up.
/// </summary>
public enum PresetNotification
{
    ShowModal,
    ShowPopUp,
    Load = ShowModal,
    Save = ShowPopUp
}
