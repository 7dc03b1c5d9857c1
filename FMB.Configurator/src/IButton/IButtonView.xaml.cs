using System.Windows.Controls;

namespace FMB.Configurator.IButton
{
    /// <summary>
    /// Interaction logic for IButtonView.xaml
    /// </summary>
    public partial class IButtonView : UserControl
    {
        /// <summary>
        /// Layout is defined entirely in XAML.
        /// </summary>
        public IButtonView()
        {
            InitializeComponent();
        }
    }
}
