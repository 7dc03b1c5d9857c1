/*
 * String dynamic property, built either blank with length limits (0 to 160 by default) or from a
 * UiControl whose Label, through IfEmpty with the group name, is the key.
 */
using FMB.Core.Localization;
using FMB.Core.Helpers.Types;
using ResourcesLibrary;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class StringDynamicProperty : StringDynamicPropertyBase
    {
        public StringDynamicProperty(int maxLength = 160, int minLength = 0)
            : base(string.Empty,
                string.Empty,
                minLength,
                maxLength)
        {
        }

        public StringDynamicProperty(UiControl uiControl, string parameterGroupName)
            : base(uiControl.Label.IfEmpty(parameterGroupName),
                uiControl.Default,
                uiControl.TextMinLength!,
                uiControl.TextMaxLength!)
        {
        }
    }
}
