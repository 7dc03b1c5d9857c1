/*
 * Turns a message localization key into its translated text and tooltip; any failure is logged and
 * yields two empty strings.
 */
using System;
using ResourcesLibrary;
using NLog;

namespace FMB.Core.Factory;

public class RuleMessageCreator : IRuleMessageCreator
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    public (string, string) Create(string messageLocalizationKey, string rulePropertyLocalizationKey)
    {
        try
        {
            var message = Translator.Translate(messageLocalizationKey);
            var tooltip = Translator.TranslateTooltip(messageLocalizationKey);

            return (message, tooltip);
        }
        catch (Exception ex)
        {
            Log.Error(ex);
            // Callers get ("", "") instead of an exception.
            return (string.Empty, string.Empty);
        }
    }
}
