/*
 * Wraps a templated ComboBox for picking a sensor id from an AssignableSensor collection, with the
 * box's Text bound two-way to Value. Setting Ids swaps the items source, and changing Value runs
 * UpdateValue. When an id is chosen, its sensor is marked not selectable and not visible, and the
 * sensor chosen before it is shown again. Id "0" counts as the empty choice: it is never hidden or
 * restored, and clearing the text or typing "0" selects the item at index 1. The template must be
 * applied, which sets ComboBoxElement, before Value changes have any effect.
 */
using FMB.Core.AssignableSensors;
using FMB.Core.Helpers.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace FMB.WpfCore.Controls.AssignableSensors
{
    /// <summary>
    /// A ComboBox template part named "ComboBox" is looked up in OnApplyTemplate. Every selection
    /// change goes through this part.
    /// </summary>
    [TemplatePart(Name = "ComboBox", Type = typeof(ComboBox))]
    public class AssignableSensorControl : Control
    {
        public AssignableSensorControl()
        {
            // Starts with an empty collection so the ComboBox gets a non-null ItemsSource even if
            // Ids is never set.
            _localIds = new ObservableCollection<AssignableSensor>();
            DefaultStyleKey = typeof(AssignableSensorControl);
        }

        public static readonly DependencyProperty IdsProperty = DependencyProperty.Register(
        "Ids", typeof(ObservableCollection<AssignableSensor>), typeof(AssignableSensorControl), new FrameworkPropertyMetadata((PropertyChangedCallback)OnIdsChanged));

        /// <summary>
        /// Value defaults to "". Every change goes to OnValueChanged, which does nothing until the
        /// template part exists.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
           "Value", typeof(string), typeof(AssignableSensorControl), new FrameworkPropertyMetadata("", OnValueChanged));

        public override void OnApplyTemplate()
        {
            // The "as" cast gives null when the template has no matching ComboBox, and the setter
            // accepts null.
            ComboBoxElement = GetTemplateChild("ComboBox") as ComboBox;
        }

        public ComboBox ComboBoxElement
        {
            get => _comboBoxElement;
            set
            {
                // Removes the KeyUp handler and bindings from the previous ComboBox first, so a
                // re-applied template does not leave a second handler or binding on the old
                // element.
                if (_comboBoxElement != null)
                {
                    _comboBoxElement.KeyUp -= OnKeyUp;
                    BindingOperations.ClearAllBindings(_comboBoxElement);
                }

                _comboBoxElement = value;

                if (_comboBoxElement != null)
                {
                    _comboBoxElement.KeyUp += OnKeyUp;
                    _comboBoxElement.ItemsSource = _localIds;
                    // With TwoWay and PropertyChanged, each keystroke in the box writes Value at
                    // once. That write goes through OnValueChanged and UpdateValue.
                    Binding binding = new Binding("Value")
                    {
                        Source = this,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        NotifyOnSourceUpdated = true,
                        NotifyOnTargetUpdated = true,
                        NotifyOnValidationError = true
                    };
                    _comboBoxElement.SetBinding(ComboBox.TextProperty, binding);
                }
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Empty text or "0" resets to the item at index 1, so the collection must hold at
            // least two items here. Writing Text "0" also sets Value through the binding.
            if (string.IsNullOrEmpty(ComboBoxElement.Text) || ComboBoxElement.Text.Equals("0"))
            {
                ComboBoxElement.SelectedItem = _localIds[1];
                ComboBoxElement.Text = "0";
                e.Handled = true;
            }
        }

        private static void OnIdsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not AssignableSensorControl control)
            {
                return;
            }

            // A null or mistyped new Ids value is ignored, so the previous collection stays in
            // use.
            if (e.NewValue is not ObservableCollection<AssignableSensor> collection)
            {
                return;
            }

            control.UpdateItemsSource(collection);
        }

        public ObservableCollection<AssignableSensor> Ids
        {
            get => (ObservableCollection<AssignableSensor>)GetValue(IdsProperty);
            set => SetValue(IdsProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not AssignableSensorControl control)
            {
                return;
            }

            // Convert.ToString turns a null object into an empty string, so UpdateValue never
            // receives null.
            control.UpdateValue(Convert.ToString(e.NewValue), Convert.ToString(e.OldValue));
        }

        private void UpdateItemsSource(ObservableCollection<AssignableSensor> newCollection)
        {
            _localIds = newCollection;
            // Removing the handler before adding it keeps exactly one subscription when the same
            // collection is assigned again.
            _localIds.CollectionChanged -= LocalIds_CollectionChanged;
            _localIds.CollectionChanged += LocalIds_CollectionChanged;
            if (ComboBoxElement != null)
            {
                ComboBoxElement.ItemsSource = _localIds;
            }
        }

        private void LocalIds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset change nothing here.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        if (item is AssignableSensor sensor && ComboBoxElement != null)
                        {
                            string id = ComboBoxElement.Text;
                            // An added sensor whose id equals the typed text is selected and
                            // hidden. forceCollectionUpdate gets past the same-id check. For
                            // example, with text "5" and sensor "5" added, sensor 5 is first
                            // shown, then hidden, and Value becomes "5".
                            if (sensor.Id.Equals(id))
                            {
                                ComboBoxElement.SelectedValue = sensor.Id;
                                UpdateSensorsCollection(id, sensor, forceCollectionUpdate: true);
                            }
                            else
                            {
                                // Otherwise the current text is written back, which keeps the
                                // typed id in the box after the items change.
                                ComboBoxElement.Text = id.ToString();
                            }
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        // If the removed sensor was the selected one, the selection falls back to
                        // index 1, the same entry the empty-text handler picks.
                        if (item is AssignableSensor sensor && ComboBoxElement != null && (string)ComboBoxElement.SelectedValue == sensor.Id)
                        {
                            ComboBoxElement.SelectedIndex = 1;
                        }
                    }

                    break;
            }
        }

        private void UpdateValue(string newValue, string oldValue)
        {
            if (ComboBoxElement == null)
            {
                return;
            }

            // Matching is ordinal, so "07" does not match "7".
            AssignableSensor selectedItem = _localIds.FirstOrDefault(x => x.Id.Equals(newValue, StringComparison.Ordinal));
            // "-1" is never selected, even if an item has that id.
            if (selectedItem != null && !newValue.Equals("-1", StringComparison.Ordinal))
            {
                ComboBoxElement.SelectedValue = selectedItem.Id;
                ComboBoxElement.Text = selectedItem.Id;
                UpdateSensorsCollection(oldValue, selectedItem);
            }
            else
            {
                // With no match, the selection is cleared but the raw text is kept, and the old
                // sensor becomes visible again. For example, Value going from "7" to "abc"
                // restores sensor 7.
                ComboBoxElement.SelectedValue = "";
                ComboBoxElement.Text = newValue.ToString();
                ShowUnselectedSensor(oldValue);
            }
        }

        private void UpdateSensorsCollection(string previousSensorId, AssignableSensor selectedSensor, bool forceCollectionUpdate = false)
        {
            // Nothing is hidden or shown when the selected id equals the previous one, unless
            // forced.
            if (!forceCollectionUpdate && selectedSensor.Id.Equals(previousSensorId, StringComparison.Ordinal))
            {
                return;
            }

            ShowUnselectedSensor(previousSensorId);
            HideSelectedSensor(selectedSensor);
        }

        private void ShowUnselectedSensor(string previousSensorId)
        {
            // The "0" entry is never restored, because it is never hidden.
            if (previousSensorId.Equals("0"))
            {
                return;
            }

            // SingleOrDefault throws if two items share the id. The lookup result is passed to
            // IfNotNull with a lambda that makes it selectable and visible.
            _localIds.SingleOrDefault(x => x.Id.Equals(previousSensorId, StringComparison.Ordinal)).IfNotNull(x =>
            {
                x.IsSelectable = true;
                x.IsVisible = true;
            });
        }

        private void HideSelectedSensor(AssignableSensor selectedSensor)
        {
            // The "0" entry stays visible, and Value is not rewritten for it.
            if (selectedSensor.Id.Equals("0", StringComparison.Ordinal))
            {
                return;
            }

            selectedSensor.IsSelectable = false;
            selectedSensor.IsVisible = false;
            // Writing Value only raises OnValueChanged when the id differs from the current Value,
            // because a dependency property does not report equal values.
            Value = selectedSensor.Id;
        }

        private ObservableCollection<AssignableSensor> _localIds;
        private ComboBox _comboBoxElement;
    }
}
