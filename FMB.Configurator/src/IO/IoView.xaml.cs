/*
 * Code-behind that only loads the I/O view's XAML markup.
 */
using System.Windows.Controls;

namespace FMB.Configurator.IO
{
    public partial class IoView : UserControl
    {
        public IoView()
        {
            InitializeComponent();
        }
    }
}
