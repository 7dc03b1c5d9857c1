namespace Configuration.Generator.Factories;

/// <summary>
/// The file extension of configuration descriptions; other files in a family location are not
/// read.
/// </summary>
public class BaseExtensionFactory : IBaseExtensionFactory
{
    public string Create() => ".xml";
}
