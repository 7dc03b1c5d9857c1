using System.Windows;
using FMB.Configurator.Container;
using FMB.Configurator.Startup;
using FMB.Core.EventMessenger;
using ManyConsole;
using WPF.Base;

namespace FMB.Configurator
{
    /// <summary>
    /// The program's start: the messenger on this dispatcher, the container, the command line and
    /// brand settings, then the main window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Messenger.Initialize(Dispatcher);

            try
            {
                DependencyFactory.DryContainer.Resolve<StartUp>().SetStartUp(e.Args);
            }
            catch (ConsoleHelpAsException exception)
            {
                MessageBox.Show(exception.Message, "FMB Configurator");
                Shutdown(1);
                return;
            }

            var mainWindow = DependencyFactory.DryContainer.Resolve<MainWindow>();
            MainWindow = mainWindow;
            mainWindow.Show();
            ((ViewModel)mainWindow.DataContext).OnChangedInit();
        }
    }
}
