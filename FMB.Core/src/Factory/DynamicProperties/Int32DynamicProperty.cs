/*
 * Int32 dynamic property built from a UiControl, the type the rule dependencies adjust; Label,
 * through IfEmpty with the group name, is the key, and a Max of decimal.MaxValue becomes
 * 2147483647.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class Int32DynamicProperty : NumericDynamicPropertyBase<int>
    {
        public Int32DynamicProperty(UiControl uiControl, string parameterGroupName)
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
