using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FMB.WpfCore.UserControls.StateSwitch
{
    /// <summary>
    /// One option of a state switch: its content and the State it stands for. A left click toggles
    /// IsChecked, and every change of IsChecked raises Checked or Unchecked, which the owning switch
    /// listens to.
    /// </summary>
    public abstract class StateItemBase : ContentControl
    {
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(
                nameof(IsChecked),
                typeof(bool),
                typeof(StateItemBase),
                new FrameworkPropertyMetadata(false, OnIsCheckedChanged) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
                nameof(State),
                typeof(int),
                typeof(StateItemBase),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Direct events: only handlers on the item itself see them, so an item nested in another
        /// item's content never reaches the outer item's switch.
        /// </summary>
        public static readonly RoutedEvent CheckedEvent =
            EventManager.RegisterRoutedEvent(nameof(Checked), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(StateItemBase));

        public static readonly RoutedEvent UncheckedEvent =
            EventManager.RegisterRoutedEvent(nameof(Unchecked), RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(StateItemBase));

        public event RoutedEventHandler Checked
        {
            add => AddHandler(CheckedEvent, value);
            remove => RemoveHandler(CheckedEvent, value);
        }

        public event RoutedEventHandler Unchecked
        {
            add => AddHandler(UncheckedEvent, value);
            remove => RemoveHandler(UncheckedEvent, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public int State
        {
            get => (int)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        /// <summary>
        /// Called with this item after each left mouse-up, once the click has been applied.
        /// </summary>
        public Action<StateItemBase> OnItemMouseUpPredicate { get; set; }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (StateItemBase)d;
            item.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? CheckedEvent : UncheckedEvent, item));
        }

        /// <summary>
        /// A disabled item gets no mouse input, so only enabled items toggle. The owning switch may
        /// undo the toggle in its Unchecked handler (the last checked option stays checked), so the
        /// callback sees the settled state.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            IsChecked = !IsChecked;
            OnItemMouseUpPredicate?.Invoke(this);
        }
    }
}
