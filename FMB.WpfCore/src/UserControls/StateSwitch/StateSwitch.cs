/*
 * Implements a single-choice switch whose StateItem children are hosted directly as logical and
 * visual children and laid out in a grid of ButtonsInRow columns. Children come either from XAML
 * content or from ItemsSource, which rebuilds them and reads each element's state and content
 * through reflection paths. Checked and Unchecked handlers keep one item selected and copy its
 * State to the control. Setting State pushes IsChecked back to the items, falling back to the
 * first item when none matches. MeasureOverride and ArrangeOverride split the available size into
 * equal slots for the visible items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using FMB.WpfCore.Extensions;

namespace FMB.WpfCore.UserControls.StateSwitch
{

    [ContentProperty(nameof(Children))]
    [DefaultProperty(nameof(Children))]
    public class StateSwitch : Control, IAddChild
    {
        public StateSwitch()
        {
            Children = new ChildrenCollection();
            Children.CollectionChanged += OnChildrenCollectionChanged;
            // Looks up the implicit StateItem style at construction; TryFindResource returns null
            // when none is found, which leaves ItemStyle null.
            ItemStyle = TryFindResource(typeof(StateItem)) as Style;
        }

        /// <summary>
        /// Called for XAML content through IAddChild; any value that is not a StateItem makes the
        /// cast throw.
        /// </summary>
        public void AddChild(object value) => Children.Add((StateItem)value);

        public void AddText(string text) => throw new NotImplementedException();

        /// <summary>
        /// Keeps the logical and visual trees in step with Children and wires each item's Checked
        /// and Unchecked events; actions other than Add and Remove only invalidate rendering.
        /// </summary>
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add
                    if (e.NewItems == null) break;
                    foreach (Visual visual in e.NewItems)
                    {
                        // Add to visual and logical trees
                        AddLogicalChild(visual);
                        // GetVisualChild reports Children directly, so each item must also be
                        // registered here as a visual child of this control.
                        AddVisualChild(visual);
                        var item = (StateItem)visual;
                        if (item == null) continue;
                        item.Checked += ToggleButtonExtendedState_Checked;
                        item.Unchecked += ToggleButtonExtendedState_Unchecked;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove                        
                    if (e.OldItems == null) break;
                    foreach (Visual visual in e.OldItems)
                    {
                        // Remove from visual and logical trees                            
                        RemoveLogicalChild(visual);
                        // Handlers are detached so a removed item no longer changes this switch's
                        // State.
                        RemoveVisualChild(visual);
                        if (visual is not StateItem stateItem) continue;
                        stateItem.Checked -= ToggleButtonExtendedState_Checked;
                        stateItem.Unchecked -= ToggleButtonExtendedState_Unchecked;
                    }
                    break;
            }
            InvalidateVisual();
        }

        /// <summary>
        /// Stops the last checked item from being cleared: if unchecking the sender leaves no item
        /// checked, the sender is checked again, so once an item is selected one stays selected.
        /// </summary>
        private void ToggleButtonExtendedState_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is not StateItem stateSwitchItem)
            {
                return;
            }

            if (Children.Count > 0)
            {
                var noOneIsChecked = Children.All(child => !child.IsChecked);
                if (noOneIsChecked)
                {
                    stateSwitchItem.IsChecked = true;
                }
            }
            this.ForceToResizeParentPanels();
        }

        /// <summary>
        /// Makes the sender the only checked item and copies its State to the switch. Any Unchecked
        /// handler run while the others are unchecked finds the sender checked, so it re-checks
        /// nothing.
        /// </summary>
        private void ToggleButtonExtendedState_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is not StateItem toggleButtonExtendedState)
            {
                return;
            }
            if (Children.Count > 0)
            {
                var noOneIsChecked = Children.All(child => !child.IsChecked);
                if (noOneIsChecked)
                {
                    toggleButtonExtendedState.IsChecked = true;
                    return;
                }
            }
            
            Children.Where(child => !Equals(child, toggleButtonExtendedState)).ToList().ForEach(button => button.IsChecked = false);
            // State is set after the others are unchecked, so the State callback finds only this
            // item matching.
            State = toggleButtonExtendedState.State;
            this.ForceToResizeParentPanels();
        }

        /// <summary>
        /// Pushes a new State to the items, checking each item whose State equals the new value and
        /// unchecking the rest. Example: item states 0, 1, 2 and new State 5 match nothing, so the
        /// first item is checked and State becomes 0, which runs this callback again and then
        /// matches the first item.
        /// </summary>
        private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not StateSwitch stateSwitch)
            {
                return;
            }
            if (stateSwitch.Children.Count > 0)
            {
                foreach (var item in stateSwitch.Children)
                {
                    item.IsChecked = item.State == (int)e.NewValue;
                }

                if (stateSwitch.Children.All(x => !x.IsChecked))
                {
                    stateSwitch.Children.First().IsChecked = true;
                    stateSwitch.State = stateSwitch.Children.First().State;
                }
            }
        }

        /// <summary>
        /// Has no default value; the constructor fills it with an empty collection that already
        /// carries the change handler.
        /// </summary>
        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.Register(
                nameof(Children),
                typeof(ChildrenCollection),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata());

        public ChildrenCollection Children
        {
            get => (ChildrenCollection)GetValue(ChildrenProperty);
            set => SetValue(ChildrenProperty, value);
        }

        /// <summary>
        /// Dotted property path read from each ItemsSource element to get its state; it is read
        /// only when ItemsSource is set, so changing it later does not rebuild the items.
        /// </summary>
        public string ItemStatePath
        {
            get => (string)GetValue(ItemStatePathProperty);
            set => SetValue(ItemStatePathProperty, value);
        }

        /// <summary>
        /// Dotted property path read from each ItemsSource element to get its content; like
        /// ItemStatePath, it takes effect only when ItemsSource is set.
        /// </summary>
        public string ItemContentPath
        {
            get => (string)GetValue(ItemContentPathProperty);
            set => SetValue(ItemContentPathProperty, value);
        }

        public static readonly DependencyProperty ItemStatePathProperty =
            DependencyProperty.Register(
                nameof(ItemStatePath),
                typeof(string),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public static readonly DependencyProperty ItemContentPathProperty =
            DependencyProperty.Register(
                nameof(ItemContentPath),
                typeof(string),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// Applies a new non-null style to the existing items, and items built later from
        /// ItemsSource take ItemStyle directly. A null style leaves the items' current styles in
        /// place.
        /// </summary>
        private static void OnItemStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            if (d is not StateSwitch stateSwitch)
            {
                return;
            }

            foreach (var item in stateSwitch.Children)
            {
                ((FrameworkElement)item).Style = (Style)e.NewValue;
            }
        }

        public static readonly DependencyProperty ItemStyleProperty =
            DependencyProperty.Register(
                nameof(ItemStyle),
                typeof(Style),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata(OnItemStylePropertyChanged)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public Style ItemStyle
        {
            get => (Style)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        /// <summary>
        /// Same rule as the style callback: a non-null template replaces ContentTemplate on the
        /// existing items, and null changes nothing.
        /// </summary>
        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            if (d is not StateSwitch stateSwitch)
            {
                return;
            }

            foreach (var item in stateSwitch.Children)
            {
                item.ContentTemplate = (DataTemplate)e.NewValue;
            }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemTemplate), typeof(DataTemplate), typeof(StateSwitch),
                new UIPropertyMetadata(null, OnItemTemplateChanged));

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable<object>), typeof(StateSwitch),
            new FrameworkPropertyMetadata(OnItemsSourceSet)
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
            });

        /// <summary>
        /// Rebuilds Children from the source. Each element becomes a StateItem whose State defaults
        /// to its index and is replaced by the ItemStatePath value when that value is an integer.
        /// The item starts checked when that state equals the switch's State.
        /// </summary>
        private static void OnItemsSourceSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            if (d is not StateSwitch stateSwitch)
            {
                return;
            }

            // Snapshot taken with ToArray; a null or empty source returns early and leaves the
            // current children in place.
            var collection = ((IEnumerable<object>)e.NewValue).ToArray();

            if (!collection.Any()) return;

            // Copied to a list so that removing items does not change the sequence being
            // enumerated.
            var children = stateSwitch.Children.ToList();
            foreach (var item in children)
                stateSwitch.Children.Remove(item);

            var i = 0;
            foreach (var item in collection)
            {
                int state = i;

                if (!string.IsNullOrEmpty(stateSwitch.ItemStatePath))
                    state = ProcessItemStates(stateSwitch, item, state);

                object content = item;
                if (!string.IsNullOrEmpty(stateSwitch.ItemContentPath))
                    content = ProcessItemContent(stateSwitch, item, content);

                var value = new StateItem
                {
                    State = state,
                    Content = content,
                    ContentTemplate = stateSwitch.ItemTemplate,
                    Style = stateSwitch.ItemStyle,
                    IsChecked = state == stateSwitch.State
                };

                // AddChild raises the Add notification, which attaches the item to the trees and
                // hooks its Checked and Unchecked handlers.
                stateSwitch.AddChild(value);
                i++;
            }

            stateSwitch.InvalidateMeasure();
        }

        /// <summary>
        /// Walks ItemStatePath one public property at a time. Example: the path Data.Id on an
        /// element whose Data.Id is 7 returns 7. A missing property, a null along the way, or a
        /// value whose text is not an integer returns the fallback state passed in.
        /// </summary>
        private static int ProcessItemStates(StateSwitch control, object item, int state)
        {
            // RemoveEmptyEntries makes a doubled or trailing dot harmless, so Data..Id walks Data
            // and then Id.
            var pathParts = control.ItemStatePath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            var currentValue = item;

            foreach (var part in pathParts)
            {
                var property = currentValue?.GetType().GetProperty(part);
                if (property != null)
                {
                    currentValue = property.GetValue(currentValue, null);
                }
                else
                {
                    currentValue = null;
                    break;
                }
            }

            if (currentValue != null && int.TryParse(currentValue.ToString(), out int result))
            {
                state = result;
            }

            return state;

        }
        /// <summary>
        /// Uses the same path walk as ProcessItemStates, but for ItemContentPath. A found value
        /// becomes content as its ToString text; otherwise the element itself stays the content.
        /// </summary>
        private static object ProcessItemContent(StateSwitch control, object item, object content)
        {
            var pathParts = control.ItemContentPath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            var currentValue = item;

            foreach (var part in pathParts)
            {
                var property = currentValue?.GetType().GetProperty(part);
                if (property == null)
                {
                    currentValue = null;
                    break;
                }

                currentValue = property.GetValue(currentValue, null);
            }

            if (currentValue != null)
            {
                content = currentValue.ToString();
            }

            return content;
        }


        public IEnumerable<object> ItemsSource
        {
            get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
                nameof(State),
                typeof(int),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata(OnStatePropertyChanged)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public int State
        {
            get => (int)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        /// <summary>
        /// Number of columns, 2 by default; both layout passes divide by it, so it must be nonzero.
        /// </summary>
        public static readonly DependencyProperty ButtonsInRowProperty =
            DependencyProperty.Register(
                nameof(ButtonsInRow),
                typeof(int),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata(2)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public int ButtonsInRow
        {
            get => (int)GetValue(ButtonsInRowProperty);
            set => SetValue(ButtonsInRowProperty, value);
        }

        public Action<StateItemBase> OnItemMouseUpPredicate
        {
            get => (Action<StateItemBase>)GetValue(OnItemMouseUpPredicateProperty);
            set => SetValue(OnItemMouseUpPredicateProperty, value);
        }

        public static readonly DependencyProperty OnItemMouseUpPredicateProperty =
            DependencyProperty.Register(
                nameof(OnItemMouseUpPredicate),
                typeof(Action<StateItemBase>),
                typeof(StateSwitch),
                new FrameworkPropertyMetadata(OnItemMouseUpPredicateChanged));

        /// <summary>
        /// Hands a new non-null callback to every existing item; null leaves the items' callbacks
        /// unchanged.
        /// </summary>
        private static void OnItemMouseUpPredicateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null) return;
            if (d is not StateSwitch stateSwitch)
            {
                return;
            }

            foreach (var item in stateSwitch.Children)
            {
                item.OnItemMouseUpPredicate = (Action<StateItemBase>)e.NewValue;
            }
        }

        /// <summary>
        /// Runs after XAML content has been added. It checks the first visible item whose State
        /// matches; if none matches, it adopts the first visible item's State, and the State
        /// callback then checks that item. With no visible items, nothing changes.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var active = Children.FirstOrDefault(child => child.State == State && child.Visibility != Visibility.Collapsed);
            if (active is not null)
            {
                active.IsChecked = true;
            }
            else
            {
                active = Children.FirstOrDefault(child => child.Visibility != Visibility.Collapsed);
                if (active is not null)
                {
                    State = active.State;
                }
            }
        }

        /// <summary>
        /// The visual children are exactly Children, in collection order, matching
        /// VisualChildrenCount.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index >= Children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Children[index];
        }

        /// <summary>
        /// Measures every item, collapsed ones included, in a slot one column wide and one row
        /// high, then asks for the widest item times the column count by the tallest item times the
        /// row count. Example: 3 visible items, 2 per row, widest 60 and tallest 30 give 2 rows and
        /// a desired size of 120 by 60.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (!Children.Any()) return base.MeasureOverride(constraint);

            var hiddenChildrenCount = Children.Count(child => child.Visibility == Visibility.Collapsed);

            // Rows are visible children divided by ButtonsInRow, with one more row when the
            // visible children leave a remainder, and never fewer than one. With 5 visible children
            // and 2 per row: 5 / 2 = 2, 5 % 2 = 1, giving 3 rows. ButtonsInRow must be nonzero or the division
            // throws.
            var rows = (Children.Count - hiddenChildrenCount) / ButtonsInRow;
            if (rows == 0)
            {
                rows++;
            }
            else
            {
                if ((Children.Count - hiddenChildrenCount) % ButtonsInRow > 0) rows++;
            }

            // An unbounded width or height stays unbounded after division, so items then measure
            // to their content.
            var columnWidth = constraint.Width / ButtonsInRow;
            var rowHeight = constraint.Height / rows;
            var itemSize = new Size(columnWidth, rowHeight);

            double maxWidth = 0;
            double maxHeight = 0;

            foreach (var item in Children)
            {
                item.Measure(itemSize);
                maxWidth = Math.Max(maxWidth, item.DesiredSize.Width);
                maxHeight = Math.Max(maxHeight, item.DesiredSize.Height);
            }

            var desiredWidth = maxWidth * ButtonsInRow;
            var desiredHeight = maxHeight * rows;
            return new Size(desiredWidth, desiredHeight);
        }

        protected override int VisualChildrenCount => Children.Count;

        /// <summary>
        /// Places visible items left to right in equal slots, using ButtonsInRow columns and the
        /// same row count as MeasureOverride, and returns the whole bounds. Example: 300 by 100
        /// with 3 visible items and 2 per row gives 150 by 50 slots, with the third item at (0,
        /// 50).
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (!Children.Any()) return arrangeBounds;
            var hiddenChildrenCount = Children.Count(x => x.Visibility == Visibility.Collapsed);

            var rows = (Children.Count - hiddenChildrenCount) / ButtonsInRow;
            if (rows == 0)
            {
                rows++;
            }
            else
            {
                if ((Children.Count - hiddenChildrenCount) % ButtonsInRow > 0) rows++;
            }

            var columnWidth = arrangeBounds.Width / ButtonsInRow;
            var rowHeight = arrangeBounds.Height / rows;

            var itemSize = new Size(columnWidth, rowHeight);

            double x1 = 0;
            double y1 = 0;

            int rowIndex = 0;

            foreach (var child in Children)
            {
                // Wrapping counts only visible children, as the row count does, so a collapsed
                // item uses no slot in its row.
                if (rowIndex >= ButtonsInRow)
                {
                    y1 += rowHeight;
                    x1 = 0;
                    rowIndex = 0;
                }
                if (child.Visibility != Visibility.Collapsed)
                {
                    rowIndex++;
                    // Width and Height are set as local values, so each item is sized to its slot
                    // and not only placed in it.
                    child.Width = columnWidth;
                    child.Height = rowHeight;

                    var point = new Point(x1, y1);
                    var rect = new Rect(point, itemSize);
                    child.Arrange(rect);

                    x1 += columnWidth;
                }
                else
                {
                    // Collapsed items get a zero-width rect at the current position and do not
                    // advance x1.
                    child.Width = columnWidth;
                    child.Arrange(new Rect(new Point(x1, y1), new Size(0, rowHeight)));
                }
            }

            return arrangeBounds;
        }
    }
}
