/*
 * Builds a PriorityControl from a UiControl, with one option for each visible collection item in
 * configuration order, each tied to the collection name and the parameter ID.
 */
using Configuration.Generator.Shared.XmlModels;
using System.Globalization;
using FMB.Core.Factory;

namespace FMB.WpfCore.Controls
{
    public class PrioritySwitchControlFactory
    {
        public static PriorityControl Create(UiControl uiControl)
        {
            List<PrioritySwitchItem> list = new();
            foreach (CollectionItem customOption in uiControl.CollectionConfiguration.CollectionItems.Where(x => x.Visible))
            {
                // Setting Value builds the item's localization key and text from this option's
                // value.
                list.Add(new PrioritySwitchItem(uiControl.CollectionConfiguration.Name, uiControl.ParameterId.ToString(CultureInfo.InvariantCulture))
                {
                    CollectionName = uiControl.CollectionConfiguration.Name,
                    Value = customOption.Value
                });
            }

            // The property and the orientation both come from the same UiControl.
            return new PriorityControl(list, PropertyVault.Default.GenerateProperty(uiControl, ""), uiControl.Orientation);
        }
    }
}
