// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served by the registry): only the members this program calls.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Behaviour for one object of type T. The package attaches behaviours through
    /// Interaction.Behaviors in XAML; the program attaches none, so that part is not here.
    /// </summary>
    public abstract class Behavior<T> where T : DependencyObject
    {
        /// <summary>
        /// The object this behaviour is attached to; null while it is not attached.
        /// </summary>
        protected T AssociatedObject { get; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
