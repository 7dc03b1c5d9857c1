/*
 * UInt16 dynamic property built from a UiControl; Label, through IfEmpty with the group name, is
 * the key, and a Max of decimal.MaxValue becomes ushort.MaxValue, 65535.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class UInt16DynamicProperty : NumericDynamicPropertyBase<ushort>
    {
        public UInt16DynamicProperty(UiControl uiControl, string parameterGroupName)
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
