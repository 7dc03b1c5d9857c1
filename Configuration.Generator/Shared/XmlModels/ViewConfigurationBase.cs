namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// Base of the configurations that configurable screens are built from.
/// </summary>
public abstract class ViewConfigurationBase
{
}
