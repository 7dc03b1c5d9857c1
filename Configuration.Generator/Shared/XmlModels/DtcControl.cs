namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// The diagnostic trouble code reader.
/// </summary>
public class DtcControl : UiControl
{
}
