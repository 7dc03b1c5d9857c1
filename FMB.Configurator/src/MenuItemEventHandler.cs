/*
 * Declares the handler signature for menu-change notifications, which receives the raising object
 * and a MenuChangedEventArgs describing the change.
 */
using System.Windows.Controls;
using FMB.Configurator.Events;
using FMB.Configurator.OfflineConfigurator.Tabs.TabProvider;
using FunctionalExtensions;
using UI.Core.Menu;
using UI.Core.Triggers.Events;

namespace FMB.Configurator
{
    public delegate void MenuChangedEventHandler(object sender, MenuChangedEventArgs args);
}
