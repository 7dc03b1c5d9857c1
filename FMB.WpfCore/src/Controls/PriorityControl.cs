/*
 * Lets the user reorder priority options and stores the order in one property as comma-separated
 * option values. The swap commands move an item by one place and write the new order back. Any
 * change on the property reorders the collection to match the property's text.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using FMB.Core.Factory.DynamicProperties;
using System.Collections.ObjectModel;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    public class PriorityControl : ControlBase
    {

        private ObservableCollection<PrioritySwitchItem> _collection;
        private Orientation _orientation;

        public PriorityControl(IEnumerable<PrioritySwitchItem> controlCollectionConfiguration, DynamicPropertyBase property, Orientation orientation)
        {
            _collection = new ObservableCollection<PrioritySwitchItem>(controlCollectionConfiguration);
            _orientation = orientation;
            SwapUpCommand = new RelayCommand<PrioritySwitchItem>(SwapUp);
            SwapDownCommand = new RelayCommand<PrioritySwitchItem>(SwapDown);
            Property = property;
            // Any PropertyChanged from the property reapplies the stored order. The constructor
            // does not call SetUpPriorities itself, so the items start in the order they were
            // given.
            Property.PropertyChanged += (s, a) =>
            {
                SetUpPriorities();
            };
        }

        public override ControlType ControlType => ControlType.PrioritySwitchControl;

        public ObservableCollection<PrioritySwitchItem> Collection
        {
            get => _collection;
            set => SetProperty(ref _collection, value);
        }

        public Orientation Orientation
        {
            get => _orientation;
            set => SetProperty(ref _orientation, value);
        }

        public RelayCommand<PrioritySwitchItem> SwapUpCommand { get; }

        public RelayCommand<PrioritySwitchItem> SwapDownCommand { get; }

        private void SwapUp(PrioritySwitchItem value)
        {
            // The target index must stay inside the collection: moving the first item up or the
            // last item down makes Move throw.
            SavePriorities(Collection.IndexOf(value), Collection.IndexOf(value) - 1);
        }

        private void SwapDown(PrioritySwitchItem value)
        {
            SavePriorities(Collection.IndexOf(value), Collection.IndexOf(value) + 1);
        }

        private void SetUpPriorities()
        {
            if (Property != null)
            {
                string[] values = Property.GetValue()?.ToString()?.Split(',');
                // The value "3,1,2" moves the item with Value 3 to position 0, then 1 to position
                // 1, then 2 to position 2. An entry that does not parse is skipped but still uses
                // up its position. Each parsed number must match some item's Value, because a
                // missing one gives index -1 to Move.
                for (var i = 0; i < values?.Length; i++)
                {
                    if (int.TryParse(values[i], out int index))
                    {
                        PrioritySwitchItem currentOption = Collection.FirstOrDefault(x => x.Value == index);
                        Collection.Move(Collection.IndexOf(currentOption), i);
                    }
                }
            }
        }

        private void SavePriorities(int selectedItemIndex, int newItemIndex)
        {
            Collection.Move(selectedItemIndex, newItemIndex);
            // After the move, items with Values 1, 3 and 2 are saved as "1,3,2".
            IEnumerable<int> values = Collection.Select(c => c.Value);
            Property.UpdateValue(string.Join(",", values));
        }
    }
}
