using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.SimPin
{
    /// <summary>
    /// Interaction logic for SimPinView.xaml
    /// </summary>
    public partial class SimPinView : UserControl
    {
        /// <summary>
        /// Builds the SIM PIN view from its XAML.
        /// </summary>
        public SimPinView()
        {
            InitializeComponent();
        }
    }
}
