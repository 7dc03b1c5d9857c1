/*
 * Code-behind for the Tst100Lock view; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Tst100Lock
{
    /// <summary>
    ///     Interaction logic for Tst100LockView.xaml
    /// </summary>
    public partial class Tst100LockView : UserControl
    {
        public Tst100LockView()
        {
            InitializeComponent();
        }
    }
}
