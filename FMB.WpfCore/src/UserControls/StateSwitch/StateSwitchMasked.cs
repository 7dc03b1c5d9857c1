/*
 * Lays out a set of StateItemMasked children in a grid and keeps their checked flags in step with
 * a 64-bit State value, where each child's State gives the bit it reflects. Setting State checks
 * or unchecks each child from its bit; checking or unchecking a child runs CheckMask, which sums
 * every child's MaskValue and writes that sum back to State when Mask allows it, or marks the
 * children and the State binding invalid when it does not. Mask is a hex string turned into a list
 * of allowed values in _maskIndexes, and an empty list disables the check. Children come from XAML
 * content, AddChild, or are rebuilt from ItemsSource, and MeasureOverride and ArrangeOverride
 * place the visible ones ButtonsInRow per row.
 */
using FMB.WpfCore.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace FMB.WpfCore.UserControls.StateSwitch
{
    /// <summary>
    /// XAML content of this control goes into Children, and IAddChild sends child objects through
    /// AddChild.
    /// </summary>
    [ContentProperty("Children")]
    [DefaultProperty("Children")]
    public class StateSwitchMasked : Control, IAddChild
    {
        /// <summary>
        /// Stays false until OnInitialized finishes with a non-negative State; until then State
        /// changes update the children but skip CheckMask.
        /// </summary>
        private bool _initialized;

        // collection for mask indexes
        private readonly List<long> _maskIndexes = new();

        public StateSwitchMasked()
        {
            _initialized = false;
            // Set as a local value per instance because ChildrenProperty registers no default
            // collection; the handler is attached here so children added later from XAML or code
            // become logical and visual children.
            Children = new ChildrenMaskedCollection();
            Children.CollectionChanged += OnChildrenCollectionChanged;
            // Looks up a style keyed by the StateItemMasked type; if none is found ItemStyle stays
            // null and OnItemStylePropertyChanged does nothing.
            ItemStyle = (Style)TryFindResource(typeof(StateItemMasked));
        }

        #region Public Methods

        public void AddChild(object value)
        {
            // The cast throws InvalidCastException for any value that is not a StateItemMasked.
            Children.Add((StateItemMasked)value);
        }

        public void AddText(string text)
        {
            // Text content cannot be added, so plain text placed inside the control in XAML fails.
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Only Add and Remove attach or detach children and their handlers; every other action
        /// only triggers the redraw at the end.
        /// </summary>
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item is cast to Visual, so adding anything else throws here.
                    foreach (Visual child in e.NewItems!)
                    {
                        AddLogicalChild(child);
                        AddVisualChild(child);

                        // add checked and unchecked events
                        if (child is StateItemMasked item)
                        {
                            item.Checked += ToggleButtonExtendedState_Checked;
                            item.Unchecked += ToggleButtonExtendedState_Unchecked;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (Visual child in e.OldItems!)
                    {
                        RemoveLogicalChild(child);
                        RemoveVisualChild(child);

                        // remove checked and unchecked events
                        if (child is StateItemMasked item)
                        {
                            item.Checked -= ToggleButtonExtendedState_Checked;
                            item.Unchecked -= ToggleButtonExtendedState_Unchecked;
                        }
                    }

                    break;
            }

            // Runs for every collection change so the control redraws after children come or go.
            InvalidateVisual();
        }

        /// <summary>
        /// Runs on every child check or uncheck and after initialization or a State change; it is
        /// the only place that writes State from the children.
        /// </summary>
        private void CheckMask()
        {
            // fixes for visibility by ParameterId
            if (ParameterId == 10992 && Visibility == Visibility.Collapsed)
            {
                return;
            }

            var expr = GetBindingExpression(StateProperty);
            // For example, checked children with MaskValue 1 and 4 give newState 5, which is then
            // looked up in the allowed list.
            var newState = Children.Sum(child => child.MaskValue);

            // invalid newState if mask not exists ant state not changed for matching mask with current state
            if (_maskIndexes.Count > 0 && !_maskIndexes.Contains(newState))
            {
                // Every child is flagged invalid, not only the checked ones, and State keeps its
                // old value because of the early return.
                foreach (var item in Children)
                {
                    item.IsValidState = false;
                }

                if (expr != null)
                {
                    // Puts the State binding into the WPF validation error state so error
                    // templates bound to it show.
                    Validation.MarkInvalid(expr, new ValidationError(new DataErrorValidationRule(), expr));
                }

                return;
            }

            // Reached when Mask is empty or the sum is allowed; invalid flags are cleared before
            // State is written.
            foreach (var item in Children)
            {
                item.IsValidState = true;
            }

            if (expr != null)
            {
                Validation.ClearInvalid(expr);
            }

            // update current mask value
            State = newState;
        }

        /// <summary>
        /// Both handlers do the same work, so checking and unchecking are validated the same way.
        /// </summary>
        private void ToggleButtonExtendedState_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckMask();
            this.ForceToResizeParentPanels();
        }

        private void ToggleButtonExtendedState_Checked(object sender, RoutedEventArgs e)
        {
            CheckMask();
            this.ForceToResizeParentPanels();
        }

        /// <summary>
        /// Reads the string two characters at a time as base-16 bytes, for example "0105" gives
        /// bytes 0x01 and 0x05; an odd length drops the last character, which is why OnMaskSet pads
        /// first, and a non-hex pair makes Convert.ToByte throw FormatException.
        /// </summary>
        private static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(hex.Substring(x, 2), 16)).ToArray();
        }

        public ChildrenMaskedCollection Children
        {
            get => (ChildrenMaskedCollection)GetValue(ChildrenProperty);
            set => SetValue(ChildrenProperty, value);
        }
        public static readonly DependencyProperty ChildrenProperty =
            DependencyProperty.Register(nameof(Children), typeof(ChildrenMaskedCollection), typeof(StateSwitchMasked), new FrameworkPropertyMetadata());

        /// <summary>
        /// Used as a divisor in measure and arrange, so it must stay above zero; it defaults to 2.
        /// </summary>
        public int ButtonsInRow
        {
            get => (int)GetValue(ButtonsInRowProperty);
            set => SetValue(ButtonsInRowProperty, value);
        }
        public static readonly DependencyProperty ButtonsInRowProperty =
            DependencyProperty.Register(nameof(ButtonsInRow), typeof(int), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata(2)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// Dot-separated property path read from each ItemsSource item to get the child's bit
        /// position.
        /// </summary>
        public string ItemStatePath
        {
            get => (string)GetValue(ItemStatePathProperty);
            set => SetValue(ItemStatePathProperty, value);
        }
        public static readonly DependencyProperty ItemStatePathProperty =
            DependencyProperty.Register(nameof(ItemStatePath), typeof(string), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// Dot-separated property path read from each ItemsSource item to get the child's displayed
        /// content.
        /// </summary>
        public string ItemContentPath
        {
            get => (string)GetValue(ItemContentPathProperty);
            set => SetValue(ItemContentPathProperty, value);
        }
        public static readonly DependencyProperty ItemContentPathProperty =
            DependencyProperty.Register(nameof(ItemContentPath), typeof(string), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// A null style is ignored, so clearing ItemStyle leaves the children's current style in
        /// place.
        /// </summary>
        private static void OnItemStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            if (d is not StateSwitchMasked StateSwitchMasked)
            {
                return;
            }

            // Only children present now are restyled; children built later from ItemsSource take
            // ItemStyle when created.
            foreach (var item in StateSwitchMasked.Children)
            {
                var stateItemMasked = item;
                stateItemMasked.Style = (Style)e.NewValue;
            }
        }

        public Style ItemStyle
        {
            get => (Style)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }
        public static readonly DependencyProperty ItemStyleProperty =
            DependencyProperty.Register(nameof(ItemStyle), typeof(Style), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata(OnItemStylePropertyChanged)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// As with ItemStyle, a null template is ignored and existing children keep theirs.
        /// </summary>
        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            if (d is not StateSwitchMasked StateSwitchMasked)
            {
                return;
            }

            foreach (var item in StateSwitchMasked.Children)
            {
                item.ContentTemplate = (DataTemplate)e.NewValue;
            }
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(nameof(ItemTemplate), typeof(DataTemplate), typeof(StateSwitchMasked),
                new UIPropertyMetadata(default(ControlTemplate), OnItemTemplateChanged));

        /// <summary>
        /// Rebuilds Children from the source; a null or empty source leaves the current children
        /// untouched.
        /// </summary>
        private static void OnItemsSourceSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            if (d is not StateSwitchMasked StateSwitchMasked)
            {
                return;
            }

            // The cast throws if the bound value is not an IEnumerable of reference-type items.
            var newSource = (IEnumerable<object>)e.NewValue;

            var objects = newSource as object[] ?? newSource.ToArray();
            if (!objects.Any())
            {
                return;
            }

            // Iterates over a copy because removing from the collection while enumerating it would
            // throw.
            foreach (var child in StateSwitchMasked.Children.ToList())
            {
                StateSwitchMasked.Children.Remove(child);
            }

            var index = 0;

            foreach (var item in objects)
            {
                // By default the nth item drives bit n; ItemStatePath can replace that with a
                // value read from the item.
                var state = index;
                if (!string.IsNullOrEmpty(StateSwitchMasked.ItemStatePath))
                {
                    state = ProcessItemStates(StateSwitchMasked, state, item);
                }

                object content = item;
                if (!string.IsNullOrEmpty(StateSwitchMasked.ItemContentPath))
                {
                    content = ProcessItemContent(StateSwitchMasked, item, content);
                }

                // IsChecked is taken from the current State, for example State 5 checks the items
                // with positions 0 and 2.
                var stateItemMasked = new StateItemMasked
                {
                    State = state,
                    Content = content,
                    ContentTemplate = StateSwitchMasked.ItemTemplate,
                    Style = StateSwitchMasked.ItemStyle,
                    IsChecked = ((StateSwitchMasked.State >> state) & 1) == 1
                };

                // Goes through AddChild so the collection handler wires the Checked and Unchecked
                // events.
                StateSwitchMasked.AddChild(stateItemMasked);

                ++index;
            }

            StateSwitchMasked.InvalidateMeasure();
        }

        /// <summary>
        /// Follows each dot-separated public property by reflection, for example "Info.Bit" reads
        /// item.Info.Bit; a missing property or null along the way, or a value whose text is not an
        /// integer, keeps the index passed in.
        /// </summary>
        private static int ProcessItemStates(StateSwitchMasked control, int state, object item)
        {
            var subPath = control.ItemStatePath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            var obj = item;

            foreach (var path in subPath)
            {
                var pi = obj?.GetType().GetProperty(path);

                if (pi != null)
                {
                    obj = pi.GetValue(obj, null);
                }
                else
                {
                    obj = null;
                    break;
                }
            }

            if (obj != null && int.TryParse(obj.ToString(), out var res))
            {
                state = res;
            }

            return state;
        }

        /// <summary>
        /// Follows the path the same way as ProcessItemStates, but any non-null result becomes its
        /// string form, and a failed path keeps the item itself as content.
        /// </summary>
        private static object ProcessItemContent(StateSwitchMasked control, object item, object content)
        {
            var subPath = control.ItemContentPath.Split(new[] { "." }, StringSplitOptions.RemoveEmptyEntries);

            var obj = item;

            foreach (var path in subPath)
            {
                var pi = obj?.GetType().GetProperty(path);

                if (pi != null)
                {
                    obj = pi.GetValue(obj, null);
                }
                else
                {
                    obj = null;
                    break;
                }
            }

            if (obj != null)
            {
                content = $"{obj}";
            }

            return content;
        }

        public IEnumerable<object>? ItemsSource
        {
            get => (IEnumerable<object>?)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata(OnItemsSourceSet)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// Each child reads the bit at its own State, so every child's State must be from 0 to 63
        /// to index the 64 bits of a long.
        /// </summary>
        private static void OnStatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not StateSwitchMasked view)
            {
                return;
            }

            // break value into bits
            var bits = new BitArray(BitConverter.GetBytes((long)e.NewValue));

            var bitArray = bits.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            foreach (var child in view.Children)
            {
                child.IsChecked = bitArray[child.State] == 1;
            }

            // Before initialization only the checked flags change; validation starts once
            // OnInitialized has run.
            if (view._initialized)
            {
                view.CheckMask();
            }
        }

        /// <summary>
        /// Bit field where bit n is set when the child with State n is checked; CheckMask writes
        /// the sum of checked children's MaskValue back here.
        /// </summary>
        public long State
        {
            get => (long)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(nameof(State), typeof(long), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata(OnStatePropertyChanged)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// A null or empty Mask returns before the list is cleared, so the previous allowed values
        /// stay in force.
        /// </summary>
        private static void OnMaskSet(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is null)
            {
                return;
            }

            if (string.IsNullOrEmpty(e.NewValue.ToString()))
            {
                return;
            }

            if (d is not StateSwitchMasked view)
            {
                return;
            }

            // Cleared before the "00" test, so a zero mask leaves the list empty and turns
            // validation off.
            view._maskIndexes.Clear();

            var maskHex = $"{e.NewValue}";

            // Pads odd lengths so each byte has two hex digits, for example "105" becomes "0105".
            if (maskHex.Length % 2 > 0)
            {
                maskHex = maskHex.Insert(0, "0");
            }

            if (maskHex == "00")
            {
                return;
            }

            var maskValue = StringToByteArray(maskHex);

            // Reversing puts the last hex pair first, so BitArray index 0 is the lowest bit of the
            // whole hex number on little-endian machines.
            if (BitConverter.IsLittleEndian)
            {
                maskValue = maskValue.Reverse().ToArray();
            }

            // break value into bits
            var bits = new BitArray(maskValue);

            var maskedBits = bits.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            var maskIndex = 0;

            // Stores the index of each set bit, for example "0105" gives bytes 0x05 and 0x01 after
            // reversal and so the indexes 0, 2 and 8.
            foreach (var maskedBit in maskedBits)
            {
                if (maskedBit == 1)
                {
                    view._maskIndexes.Add(maskIndex);
                }

                ++maskIndex;
            }
        }

        /// <summary>
        /// Hex string of allowed values; each set bit n permits a children's MaskValue sum equal to
        /// n.
        /// </summary>
        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(StateSwitchMasked),
                new FrameworkPropertyMetadata(OnMaskSet)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });


        /// <summary>
        /// Only read by CheckMask, where one value changes validation for a collapsed control.
        /// </summary>
        public int ParameterId
        {
            get => (int)GetValue(ParameterIdProperty);
            set => SetValue(ParameterIdProperty, value);
        }

        public static readonly DependencyProperty ParameterIdProperty = DependencyProperty.Register(nameof(ParameterId), typeof(int), typeof(StateSwitchMasked),
            new PropertyMetadata(0));

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // A negative State skips the child sync and the first CheckMask and leaves
            // _initialized false, so later State changes do not validate either.
            if (State < 0)
            {
                return;
            }

            // break value into bits
            var bits = new BitArray(BitConverter.GetBytes(State));

            var bitArray = bits.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();

            foreach (var child in Children)
            {
                child.IsChecked = bitArray[child.State] == 1;
            }

            // Validates the starting combination once, which can overwrite State with the
            // children's MaskValue sum.
            CheckMask();

            _initialized = true;
        }

        #region Render Methods

        /// <summary>
        /// Visual children are the Children entries in collection order, matching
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
        /// Desired size is the largest child size multiplied out over the grid of columns and rows.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (!Children.Any())
            {
                return base.MeasureOverride(constraint);
            }

            var invisibles = Children.Count(child => child.Visibility == Visibility.Collapsed);
            // ButtonsInRow must be positive, or this integer division throws. Only visible
            // children count here and in the remainder test below. For example,
            // 5 visible children with 2 per row gives 2 rows, then 3 rows.
            var rows = (Children.Count - invisibles) / ButtonsInRow;

            // Fewer visible children than ButtonsInRow gives 0 rows, raised to one row.
            switch (rows)
            {
                case 0:
                    ++rows;
                    break;
                default:
                    {
                        if ((Children.Count - invisibles) % ButtonsInRow > 0)
                        {
                            ++rows;
                        }

                        break;
                    }
            }

            // Every child gets the same cell; an infinite constraint stays infinite and is passed
            // on to the children.
            var childWidth = constraint.Width / ButtonsInRow;
            var childHeight = constraint.Height / rows;

            var childConstraint = new Size(childWidth, childHeight);

            var maxWidth = 0D;
            var maxHeight = 0D;

            // Collapsed children are measured too, but Visibility.Collapsed gives them zero
            // desired size.
            foreach (var child in Children)
            {
                child.Measure(childConstraint);

                maxWidth = Math.Max(maxWidth, child.DesiredSize.Width);
                maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
            }

            // For example, a largest child of 40 by 20 with 2 per row and 3 rows asks for 80 by
            // 60.
            var width = maxWidth * ButtonsInRow;
            var height = maxHeight * rows;

            return new Size(width, height);
        }

        protected override int VisualChildrenCount => Children.Count;

        /// <summary>
        /// Uses the same row count as MeasureOverride and fills the final bounds row by row, left
        /// to right.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (!Children.Any())
            {
                return arrangeBounds;
            }

            var invisibles = Children.Count(x => x.Visibility == Visibility.Collapsed);
            var rows = (Children.Count - invisibles) / ButtonsInRow;

            switch (rows)
            {
                case 0:
                    ++rows;
                    break;
                default:
                    {
                        if ((Children.Count - invisibles) % ButtonsInRow > 0)
                        {
                            ++rows;
                        }

                        break;
                    }
            }

            // Cells split the final size evenly, so children stretch to fill the control rather
            // than keeping their measured size.
            var childWidth = arrangeBounds.Width / ButtonsInRow;
            var childHeight = arrangeBounds.Height / rows;

            var childConstraint = new Size(childWidth, childHeight);

            var left = 0D;
            var top = 0D;

            var counter = 0;

            // The row break is checked before the next child is placed, for example with 2 per row
            // the third visible child starts at left 0 one cell height lower.
            foreach (var child in Children)
            {
                // counter counts only visible children, so collapsed ones use no slot in the row.
                if (counter >= ButtonsInRow)
                {
                    top += childHeight;
                    left = 0D;
                    counter = 0;
                }

                if (child.Visibility != Visibility.Collapsed)
                {
                    ++counter;
                    child.Width = childWidth;
                    child.Height = childHeight;

                    var location = new Point(left, top);
                    var childArrangeBounds = new Rect(location, childConstraint);

                    // The child's Width and Height were set to the cell size just before, so its
                    // own size settings do not change the cell.
                    child.Arrange(childArrangeBounds);

                    left += childWidth;
                }
                else
                {
                    // A collapsed child is still arranged, at the current position with zero
                    // width, without moving left or the counter.
                    child.Width = childWidth;
                    child.Arrange(new Rect(new Point(left, top), new Size(0, childHeight)));
                }
            }

            // Returns the full bounds so the control takes all the space given to it.
            return arrangeBounds;
        }

        #endregion
    }
}
