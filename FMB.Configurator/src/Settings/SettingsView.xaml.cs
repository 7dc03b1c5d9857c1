using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {

        /// <summary>
        /// Builds the language settings view from its XAML.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
