/*
 * Defines a switch item whose checked state adds one bit to a mask. When the item is checked,
 * MaskValue is 2 raised to the item's State, and the item is made the data context of its
 * template's border.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FMB.WpfCore.UserControls.StateSwitch
{
    [TemplatePart(Name = "BorderElement", Type = typeof(Border))]
    [TemplatePart(Name = "ContentPresenterElement", Type = typeof(ContentPresenter))]
    public class StateItemMasked : StateItemBase
    {
        public StateItemMasked()
        {
            DefaultStyleKey = typeof(StateItemMasked);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Makes bindings inside the template's border resolve against this item; a template
            // without a Border named BorderElement is skipped.
            if (GetTemplateChild("BorderElement") is Border border)
                border.DataContext = this;
        }

        /// <summary>
        /// Example: State 3 checked gives 8, and the same item unchecked gives 0.
        /// </summary>
        internal long MaskValue => IsChecked ? (long)Math.Pow(2, State) : 0;

        public bool IsValidState
        {
            get => (bool)GetValue(IsValidStateProperty);
            set => SetValue(IsValidStateProperty, value);
        }

        public static readonly DependencyProperty IsValidStateProperty =
            DependencyProperty.Register(
                nameof(IsValidState),
                typeof(bool),
                typeof(StateItemMasked),
                new FrameworkPropertyMetadata(true)
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });
    }
}
