using System.Windows;
using System.Windows.Controls;

using FMB.WpfCore.Controls;

namespace FMB.Configurator.Generated;

/// <summary>
/// The item templates of the generated screens. The only code passes a combo box's selection
/// changes to its ComboBoxControl, whose SelectionChanged subscribers (IoDependencyControl) need
/// the removed and added items.
/// </summary>
public partial class GeneratedControlTemplates
{
    public GeneratedControlTemplates()
    {
        InitializeComponent();
    }

    private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is FrameworkElement { DataContext: ComboBoxControl control })
        {
            control.HandleSelectionChanged(sender, e);
        }
    }
}
