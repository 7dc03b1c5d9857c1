// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served by the registry): only the members this program calls.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Behaviour added to one object of type T: Attach hands the object over and calls
    /// OnAttached, Detach calls OnDetaching and lets it go.
    /// </summary>
    public abstract class Behavior<T> where T : DependencyObject
    {
        /// <summary>
        /// The object this behaviour is attached to; null while detached.
        /// </summary>
        protected T AssociatedObject { get; private set; }

        public void Attach(T associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
