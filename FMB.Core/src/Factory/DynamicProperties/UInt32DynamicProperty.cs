/*
 * UInt32 dynamic property built from a UiControl; a Min of decimal.MinValue becomes uint.MinValue,
 * 0, and Label, through IfEmpty with the group name, is the key.
 */
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers;

namespace FMB.Core.Factory.DynamicProperties
{
    public class UInt32DynamicProperty : NumericDynamicPropertyBase<uint>
    {
        public UInt32DynamicProperty(UiControl uiControl, string parameterGroupName)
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
