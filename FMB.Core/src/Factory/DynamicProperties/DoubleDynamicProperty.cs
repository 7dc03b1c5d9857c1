/*
 * Double dynamic property built from a UiControl whose Label, through IfEmpty with the group name,
 * is the localization key and whose numeric settings are converted to double.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class DoubleDynamicProperty : NumericDynamicPropertyBase<double>
    {
        public DoubleDynamicProperty(UiControl uiControl, string parameterGroupName)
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
