/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator.RS232
{
    public partial class SerialPortView : UserControl
    {
        #region Constructors

        public SerialPortView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
