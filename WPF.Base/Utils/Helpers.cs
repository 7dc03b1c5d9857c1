using System.Windows;
using System.Windows.Media;

namespace WPF.Base.Utils
{
    public static class Helpers
    {
        /// <summary>
        /// First descendant of type T in the visual tree, searched depth first (children in
        /// order, each child's subtree before the next child); null when there is none or the
        /// parent is null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent)
            where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
