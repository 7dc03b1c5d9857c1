namespace FMB.Configurator.FloatingComponents;

/// <summary>
/// The side panel that is open, if any.
/// </summary>
public enum FloatingComponentType
{
    None,
    Help,
    Info,
    Settings,
    Language,
    Maintenance,
    Update
}
