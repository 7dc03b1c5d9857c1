/*
 * Keeps the panels around an Expander in step with its size: each time the Expander expands or
 * collapses, the ForceToResizeParentPanels extension is called on it. The handlers are added in
 * OnAttached and removed in OnDetaching.
 */
using FMB.WpfCore.Extensions;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace FMB.WpfCore.Behaviors
{
    public class InvalidateAncestorsOnExpandBehavior : Behavior<Expander>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Expanded += OnChanged;
            AssociatedObject.Collapsed += OnChanged;
        }

        protected override void OnDetaching()
        {
            // Unsubscribes before calling base.OnDetaching, while AssociatedObject is still the
            // attached Expander.
            AssociatedObject.Expanded -= OnChanged;
            AssociatedObject.Collapsed -= OnChanged;

            base.OnDetaching();
        }

        private void OnChanged(object sender, RoutedEventArgs e)
        {
            AssociatedObject.ForceToResizeParentPanels();
        }
    }
}
