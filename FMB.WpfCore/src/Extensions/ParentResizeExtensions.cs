/*
 * Walks up the visual tree from a control to the root and invalidates measure and arrange on every
 * Panel and ScrollViewer it passes, so their layout is recomputed; other ancestors are skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FMB.WpfCore.Extensions;

public static class ParentResizeExtensions
{
    public static void ForceToResizeParentPanels(this DependencyObject control)
    {
        for (var parent = VisualTreeHelper.GetParent(control); parent is not null; parent = VisualTreeHelper.GetParent(parent))
        {
            switch (parent)
            {
                case Panel p:
                    p.InvalidateMeasure();
                    p.InvalidateArrange();

                    continue;
                // Here break leaves only the switch, so the walk goes on above a ScrollViewer just
                // as continue does after a Panel.
                case ScrollViewer sv:
                    sv.InvalidateMeasure();
                    sv.InvalidateArrange();

                    break;
            }
        }
    }
}
