/*
 * Base for labelled controls whose value is picked from a collection of selectable dynamic
 * properties, optionally limited to a list of allowed values. Values arrive as objects and are
 * converted to T before they are added, removed or checked. UpdateAllowed resets the bound
 * property to its default when its current value is not allowed, and an empty list allows every
 * value. Replacing the collection re-applies the property's value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers.Types;

namespace FMB.WpfCore.Controls
{
    /// <summary>
    /// Represent a collection ui control.
    /// </summary>
    public abstract class CollectionControlBase<T> : LabeledControlBase
    {
        private List<T>? _allowedValues;

        private ObservableCollection<SelectableDynamicPropertyBase<T>>? _collection;

        protected CollectionControlBase()
        {
            Collection = new ObservableCollection<SelectableDynamicPropertyBase<T>>();

            AllowedValues = new List<T>();
        }

        /// <summary>
        /// List of allowed values.
        /// </summary>
        public List<T> AllowedValues
        {
            get => _allowedValues!;
            set => SetProperty(ref _allowedValues, value);
        }

        /// <summary>
        /// Collection of selectable dynamic properties used for UI binding.
        /// </summary>
        public ObservableCollection<SelectableDynamicPropertyBase<T>> Collection
        {
            get => _collection!;
            set
            {
                // The bound value is captured before the swap so it can be restored afterwards.
                object? oldValue = null;

                if (Property != null)
                {
                    oldValue = Property.GetValue();
                }

                SetProperty(ref _collection, value);

                if (Property != null)
                {
                    // With more than one item the previous value is kept; with zero or one item
                    // the property is set to 0, for example a single-item collection always ends
                    // up at 0.
                    if (_collection is { Count: > 1 })
                    {
                        Property.UpdateValue(oldValue);
                    }
                    else
                    {
                        Property.UpdateValue(0);
                    }
                }
            }
        }

        /// <summary>
        /// Adds allowed value to collection.
        /// </summary>
        public void AddAllowedValue(object? value)
        {
            if (value == null)
                return;

            AllowedValues.Add(ObjectToValue(value));
        }

        /// <summary>
        /// Removes allowed value to collection.
        /// </summary>
        public void RemoveAllowedValue(object? value)
        {
            if (value == null)
                return;

            AllowedValues.Remove(ObjectToValue(value));
        }

        /// <summary>
        /// Checks if current value is valid, if not then db value is assigned.
        /// </summary>
        public override void UpdateAllowed()
        {
            if (!ValidateAllowed(ObjectToValue(Property.GetValue())))
            {
                ResetToDefault();
            }
        }

        private bool ValidateAllowed(T value)
        {
            // An empty list means no restriction, so any value is valid.
            if (AllowedValues.Count == 0)
            {
                return true;
            }

            return AllowedValues.Contains(value);
        }
        private static T ObjectToValue(object value) => Core.Helpers.Types.TypeConverter.Convert<T>(value);
    }
}
