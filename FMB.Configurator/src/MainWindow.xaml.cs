using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FMB.Configurator
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(MainWindowViewModel mainWindowViewModel)
        {
            // Set before InitializeComponent so bindings first resolve against the view model.
            DataContext = mainWindowViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Lets every close request through: the close button and Alt+F4 close the window, and with
        /// it the program (ShutdownMode in App.xaml).
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
