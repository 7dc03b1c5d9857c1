/*
 * Action kinds; the members have implicit values, counting from zero with Reset.
 */
namespace Configuration.Generator.Shared.XmlModels;

public enum ActionType
{
    Reset,
    Property,
    ExternalUpdate,
    ExternalReset
}
