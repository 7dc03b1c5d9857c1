/*
 * Code-behind for the Mitavio settings user control; its constructor only loads the control's XAML
 * content.
 */
using System.Windows.Controls;

namespace FMB.Configurator.FloatingComponents.Components.Settings;

public partial class MitavioSettingsView : UserControl
{
    public MitavioSettingsView()
    {
        InitializeComponent();
    }
}
