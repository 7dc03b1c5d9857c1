/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.OnLineConfigurationSelector
{
    /// <summary>
    /// Interaction logic for OnLineConfigurationSelectorView.xaml
    /// </summary>
    public partial class OnLineConfigurationSelectorView : UserControl
    {
        public OnLineConfigurationSelectorView()
        {
            // Builds the XAML content; without this call the control stays empty and its named
            // elements stay null.
            InitializeComponent();
        }
    }
}
