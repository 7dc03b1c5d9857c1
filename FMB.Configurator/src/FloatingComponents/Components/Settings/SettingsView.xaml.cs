/*
 * Code-behind for the settings user control; its constructor only loads the control's XAML
 * content.
 */
using System.Windows.Controls;

namespace FMB.Configurator.FloatingComponents.Components.Settings;

public partial class SettingsView : UserControl
{
    public SettingsView()
    {
        InitializeComponent();
    }
}
