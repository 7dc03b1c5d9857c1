/*
 * Builds up to three rows, each pairing a combo box that picks an IO from the given IO items with
 * a combo box that picks a dependency mode from one shared collection configuration. The rows take
 * consecutive parameter IDs in pairs, starting at startId. A SelectionChanged handler on every IO
 * combo box hides the newly chosen IO in the other rows and shows the previously chosen one again,
 * so one IO cannot be picked in two rows at once. Create only forwards to the constructor.
 */
using System.Collections.ObjectModel;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Enums;

namespace FMB.WpfCore.Controls
{
    public class IoDependencyControl : ControlBase
    {

        public IoDependencyControl(int itemCount, IEnumerable<IoItem> ioItems, CollectionConfiguration ioDependencyModeCollectionConfiguration, int startId)
        {
            ArgumentNullException.ThrowIfNull(ioItems);
            ArgumentNullException.ThrowIfNull(ioDependencyModeCollectionConfiguration);

            // Items is created before the count check, so a zero or negative itemCount leaves an
            // empty collection rather than null.
            Items = [];
            if (itemCount <= 0)
            {
                return;
            }

            // A request for more than three rows is cut to three.
            itemCount = Math.Min(itemCount, 3);
            for (var i = 0; i < itemCount; i++)
            {
                // Each row gets its own collection, built anew from ioItems, so hiding an entry in
                // one row leaves that entry in the other rows untouched; each entry's Value is the
                // item's IoId.
                ObservableCollection<Core.Factory.DynamicProperties.SelectableDynamicPropertyBase<int>> ioCollection = new(
                    ioItems.
                        Select(i => new Core.Factory.DynamicProperties.SelectableDynamicPropertyBase<int>(string.Empty, i.Name) {Value = i.IoId}));
                
                // IO combo boxes take even offsets from startId and each mode combo box takes the
                // next ID: with startId 100, the rows use 100/101, 102/103 and 104/105.
                UiControl uiControl = new()
                {
                    ControlType = ControlType.ComboBox,
                    ParameterId = startId + (i * 2),
                    ParameterType = "Int32"
                };

                var ioProperty = ComboBoxControl.Create(uiControl, "", VisibleFor.None);
                ioProperty.Collection = ioCollection;

                UiControl uiControl2 = new()
                {
                    ControlType = ControlType.ComboBox,
                    ParameterId = uiControl.ParameterId + 1,
                    CollectionConfiguration = ioDependencyModeCollectionConfiguration
                };

                var ioDependencyMode =
                    ComboBoxControl.Create(uiControl2, "", VisibleFor.None);

                IoDependencyItem item = new()
                {
                    IoProperty = ioProperty,
                    IoDependencyMode = ioDependencyMode
                };

                Items.Add(item);
            }

            foreach (IoDependencyItem ioDependencyItem in Items)
            {
                ioDependencyItem.IoProperty.SelectionChanged += (s, a) =>
                {
                    // The removed item is the IO this row held before and the added item is the
                    // one it holds now; either may be absent.
                    var unselectedItem = a.RemovedItems.Cast<Core.Factory.DynamicProperties.SelectableDynamicPropertyBase<int>>().FirstOrDefault();
                    var selectedItem = a.AddedItems.Cast<Core.Factory.DynamicProperties.SelectableDynamicPropertyBase<int>>().FirstOrDefault();

                    foreach (IoDependencyItem otherItem in Items.Where(i => i != ioDependencyItem))
                    {
                        //set invisibility for selected item
                        if(selectedItem is not null && selectedItem.Value != 0)
                        {
                            // An IO value of 0 is never hidden or shown again. Single needs
                            // exactly one entry with that IoId in each other row, so duplicate
                            // IoIds in ioItems make it throw.
                            otherItem.IoProperty.Collection.Single(i => i.Value == selectedItem.Value).IsVisible = false;
                        }

                        //set visibility for unselected item
                        if (unselectedItem is not null && unselectedItem.Value != 0)
                        {
                            otherItem.IoProperty.Collection.Single(i => i.Value == unselectedItem.Value).IsVisible = true;
                        }
                    }
                };
            }
        }

        public override ControlType ControlType => ControlType.IoDependencyControl;
        public ObservableCollection<IoDependencyItem> Items { get; set; }

        public static IoDependencyControl Create(int itemCount, IEnumerable<IoItem> ioItems, CollectionConfiguration ioDependencyModeCollection, int startId)
        {
            return new IoDependencyControl(itemCount, ioItems, ioDependencyModeCollection, startId);
        }
    }
}
