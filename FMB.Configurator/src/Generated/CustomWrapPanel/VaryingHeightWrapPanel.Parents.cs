using System.Windows;
using System.Windows.Media;

namespace FMB.Configurator.Generated.CustomWrapPanel;

public sealed partial class VaryingHeightWrapPanel
{
    /// <summary>
    /// The nearest ancestor of the given type in the visual tree, or null.
    /// </summary>
    private static T FindParent<T>(DependencyObject child) where T : DependencyObject
    {
        var parent = VisualTreeHelper.GetParent(child);
        while (parent is not null and not T)
        {
            parent = VisualTreeHelper.GetParent(parent);
        }

        return parent as T;
    }
}
