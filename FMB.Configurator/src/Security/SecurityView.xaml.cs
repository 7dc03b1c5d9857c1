/*
 * Code-behind of the security view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace FMB.Configurator.Security
{
    public partial class SecurityView : UserControl
    {
        public SecurityView()
        {
            InitializeComponent();
        }
    }
}
