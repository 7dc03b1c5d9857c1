using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.Status
{
    /// <summary>
    /// Interaction logic for StatusView.xaml
    /// </summary>
    public partial class StatusView : UserControl
    {


        /// <summary>
        /// Builds the status view from its XAML.
        /// </summary>
        public StatusView()
        {
            InitializeComponent();
        }

    }
}
