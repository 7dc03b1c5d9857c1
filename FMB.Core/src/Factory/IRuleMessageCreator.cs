/*
 * Returns a pair of strings built from a message localization key and a rule property's
 * localization key.
 */
namespace FMB.Core.Factory;

public interface IRuleMessageCreator
{
    (string, string) Create(string messageLocalizationKey, string rulePropertyLocalizationKey);
}
