/*
 * Stores compiled configurations by identity and returns them so they can be copied.
 */
namespace Configuration.Generator.Shared;

public interface IConfigurationVariationInheritor
{
    void Keep(Guid identity, XmlModels.Configuration configuration);

    XmlModels.Configuration? Inherit(Guid identity);
}
