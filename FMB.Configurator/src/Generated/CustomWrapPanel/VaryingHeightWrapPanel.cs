/*
 * A WrapPanel meant to sit inside a ScrollViewer. It replaces the unbounded size a ScrollViewer
 * passes down with a size built from the nearest ancestor that has a real size and from the
 * children's own sizes. In horizontal mode the width is bounded by the larger of that ancestor's
 * width and the widest child, which gives the panel a finite width to wrap at. The height is the
 * sum of all child heights, which is enough to stack every child. Vertical mode swaps the roles of
 * width and height.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.Generated.CustomWrapPanel;

/// <summary>
/// This is workaround to correctly scroll content withing WrapPanel inside ScrollViewer
/// </summary>
public sealed partial class VaryingHeightWrapPanel : WrapPanel
{
    /// <summary>
    /// Example: the ancestor is 800x600 and there are three children of 300x100 in horizontal mode.
    /// The widest value is max(800, 300) = 800 and the summed height is 300, so the base panel is
    /// measured at 800x300.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
        Size parentSize = GetParentSize();

        GetSizeResult result = GetSize(constraint, parentSize);

        Size max = result.Max;
        Size sum = result.Sum;

        if (Orientation == Orientation.Horizontal)
        {
            return base.MeasureOverride(new Size(max.Width, sum.Height));
        }

        return base.MeasureOverride(new Size(sum.Width, max.Height));
    }

    /// <summary>
    /// Measures each child against the incoming constraint, adding up their desired sizes and
    /// keeping the largest width and height seen. The running maximum starts from the parent size,
    /// so the result is never smaller than the parent in either direction.
    /// </summary>
    private GetSizeResult GetSize(Size available, Size max)
    {
        Size sum = default;

        foreach (UIElement item in Children)
        {
            item.Measure(available);
            Size current = item.DesiredSize;

            sum.Width += current.Width;
            sum.Height += current.Height;

            max.Width = Math.Max(max.Width, current.Width);
            max.Height = Math.Max(max.Height, current.Height);
        }

        return new GetSizeResult(sum, max);
    }

    /// <summary>
    /// Carries both totals out of GetSize in one pass over the children.
    /// </summary>
    private readonly struct GetSizeResult
    {
        public GetSizeResult(Size sum, Size max)
        {
            Sum = sum;
            Max = max;
        }

        public Size Sum { get; }

        public Size Max { get; }
    }

    /// <summary>
    /// Starts at the ScrollViewer that FindParent returns for this panel and walks upward until it
    /// reaches an element whose actual width and height are both positive. This skips ancestors
    /// that have not been laid out yet.
    /// </summary>
    private Size GetParentSize()
    {
        FrameworkElement parent = FindParent<ScrollViewer>(this);

        double width = 0.0;
        double height = 0.0;
        // If no ancestor is found, the result is 0x0. If the chain runs out first, the result
        // holds the sizes of the last ancestor that was checked.
        while (parent is not null && (width <= 0 || height <= 0))
        {
            width = parent.ActualWidth;
            height = parent.ActualHeight;
            parent = FindParent<FrameworkElement>(parent);
        }

        return new Size(width, height);
    }
}
