/*
 * Code-behind for the help user control; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.Help
{
    public partial class HelpView : UserControl
    {
        public HelpView()
        {
            InitializeComponent();
        }
    }
}
