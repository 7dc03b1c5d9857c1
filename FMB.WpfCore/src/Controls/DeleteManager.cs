/*
 * Adds an attached boolean that, when true, lets the Delete key reset the selected cells of the
 * data grid behind a RowNumberedTextBox to their default values. Turning the property on or off
 * adds or removes a single shared key handler on the element.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FMB.Core.Factory.DynamicProperties;
using FMB.WpfCore.UserControls.RowNumberedTextBox;

namespace FMB.WpfCore.Controls;

public static class DeleteManager
{
    /// <summary>
    /// Registered under the name "Delete", but read and written through GetIsEnabled and
    /// SetIsEnabled; it defaults to false.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached(
            "Delete",
            typeof(bool),
            typeof(DeleteManager),
            new FrameworkPropertyMetadata(false, OnIsEnabledChanged)
        );

    private static readonly KeyEventHandler KeyDownHandler = OnKeyDown;

    public static bool GetIsEnabled(DependencyObject d)
    {
        return (bool)d.GetValue(IsEnabledProperty);
    }

    public static void SetIsEnabled(DependencyObject d, bool value)
    {
        d.SetValue(IsEnabledProperty, value);
    }

    /// <summary>
    /// Ignores elements that are not FrameworkElements and changes that do not flip the value, so
    /// the handler is never added twice.
    /// </summary>
    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        var wasEnabled = e.OldValue is true;
        var nowEnabled = e.NewValue is true;
        if (wasEnabled == nowEnabled)
        {
            return;
        }

        if (wasEnabled)
        {
            // The handler is hooked to KeyUp, so the reset runs when the key is released.
            element.KeyUp -= KeyDownHandler;
        }

        if (nowEnabled)
        {
            element.KeyUp += KeyDownHandler;
        }
    }

    /// <summary>
    /// Returns without acting unless the key is Delete, the source is a RowNumberedTextBox with a
    /// grid, the grid has a current item and at least one cell is selected.
    /// </summary>
    private static void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Delete)
        {
            return;
        }

        var sourceControl = e.Source as RowNumberedTextBox;
        var dataGrid = sourceControl?.DataGridElement;
        if (dataGrid == null)
        {
            return;
        }

        if (dataGrid.CurrentItem == null)
        {
            return;
        }

        IList<DataGridCellInfo> selectedCellsList = dataGrid.SelectedCells;

        if (selectedCellsList.Count == 0)
        {
            return;
        }

        // Dispatcher processing stays paused until the loop ends. Each cell resets its row item,
        // so a row with several selected cells is reset once per cell.
        using (e.InputSource.Dispatcher.DisableProcessing())
        {
            foreach (var cellInfo in selectedCellsList)
            {
                if (cellInfo.Item is DynamicPropertyBase dynamicProperty)
                {
                    dynamicProperty.ResetToDefault();
                }
            }
        }
    }
}
