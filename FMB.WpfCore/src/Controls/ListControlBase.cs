/*
 * Keeps a Values collection of dynamic properties and turns a property change on any added item
 * into a change notification for Values itself. It listens to CollectionChanged on whichever
 * collection Values holds, drops that subscription when the collection is replaced, and on each
 * Add hooks the new items' PropertyChanged to Update.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using FMB.Core.Factory.DynamicProperties;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    public abstract class ListControlBase<T> : LabeledControlBase where T : DynamicPropertyBase
    {

        private readonly PropertyChangedEventHandler _notifyValuesPropertyChanged;
        private ObservableCollection<T> _values;

        protected ListControlBase()
        {
            // Kept in a field so the same delegate instance can be removed and added again for
            // each item.
            _notifyValuesPropertyChanged = (a, c) =>
            {
                Update();
            };

            Values = [];
            _values.CollectionChanged += Values_CollectionChanged;
        }

        public ObservableCollection<T> Values
        {
            get => _values;
            set
            {
                if (_values != null)
                {
                    _values.CollectionChanged -= Values_CollectionChanged;
                }

                SetProperty(ref _values, value);

                if (value != null)
                {
                    value.CollectionChanged += Values_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Only Add actions are handled, and items already inside a collection when it is assigned
        /// are not hooked.
        /// </summary>
        private void Values_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (T item in e.NewItems)
                {
                    if (item != null)
                    {
                        // Removing the handler first leaves a single subscription even when the
                        // same item is added twice.
                        item.PropertyChanged -= _notifyValuesPropertyChanged;
                        item.PropertyChanged += _notifyValuesPropertyChanged;
                    }
                }
            }
        }
        public void Update()
        {
            OnPropertyChanged(nameof(Values));
        }
    }
}
