/*
 * Supplies the file extension that ConfigurationFamilyCreator uses to pick description files.
 */
namespace Configuration.Generator.Factories;

public interface IBaseExtensionFactory
{
    string Create();
}
