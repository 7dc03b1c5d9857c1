/*
 * Byte dynamic property built from a UiControl; Label, through IfEmpty with the group name, is the
 * localization key, and a Max of decimal.MaxValue becomes 255.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class ByteDynamicProperty : NumericDynamicPropertyBase<byte>
    {
        public ByteDynamicProperty(UiControl uiControl, string parameterGroupName)
            : base(uiControl.Label.IfEmpty(parameterGroupName), 
                uiControl.Default,
                uiControl.Increment, 
                uiControl.Min,
                uiControl.Max,
                uiControl.FontSize)
        {
        }
    }
}
