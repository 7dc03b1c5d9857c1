/*
 * Turns a configuration description into the ordered list of menu items the configurator shows.
 * Generate first empties the shared Messenger and PropertyVault.Default. It then creates one
 * GeneratedViewModel per menu entry, giving every screen the same I/O list. Only once every screen
 * exists does it hand the configuration's property rules and DIN sets to the vault. The order of
 * the items is fixed: status and security for an online device, then the generated entries in
 * configuration order, then I/O.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FMB.Configurator.Generated;
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.IO;
using FMB.Configurator.Security;
using FMB.Core;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.WpfCore.Controls;
using FMB.WpfCore.Controls.Dependencies;
using ResourcesLibrary;
using ConfigurationDescription = Configuration.Generator.Shared.XmlModels.Configuration;

namespace FMB.Configurator.Menu
{
    /// <summary>
    /// Builds the configuration menu: one generated screen per menu entry of the configuration, and
    /// for a connected device its status and security screens first. The parameters are built anew
    /// with the screens, then the configuration's rules are tied to them.
    /// </summary>
    public class MenuGenerator
    {
        private readonly CurrentDevice _currentDevice;
        private readonly IVisibilityDependence _visibilityDependence;

        public MenuGenerator(IVisibilityDependence visibilityDependence, CurrentDevice currentDevice)
        {
            _visibilityDependence = visibilityDependence;
            _currentDevice = currentDevice;
        }

        public List<MenuItem> Generate(ConfigurationDescription configuration)
        {
            // This runs on every call, so generating again starts from an empty vault. The rules
            // assigned at the end go into the same vault these steps have just emptied.
            Messenger.Instance.UnRegisterAll();
            PropertyVault.Default.Clear();
            PropertyVault.Default.ClearDependenciesList();

            // An I/O item as a custom scenario's source: its operand options and level limits.
            var ioInfos = configuration.IoConfigurations
                .SelectMany(x => x.IoItems)
                .Select(x => new IoInfo
                {
                    Label = x.Name, ParameterId = x.IoId, LowMin = x.LowLevel?.Min ?? 0, HighMax = x.HighLevel?.Max ?? 0,
                    CollectionName = x.Operand?.CollectionConfiguration?.Name, CollectionItems = x.Operand?.CollectionConfiguration?.CollectionItems ?? []
                })
                .ToList();

            var menuItems = new List<MenuItem>();
            // Only an online configuration gets these two screens, and they are placed ahead of
            // every generated entry.
            if (_currentDevice.ConfigurationType == ConfigurationType.Online)
            {
                menuItems.Add(new MenuItem(StaticLoc.Statuses, ResourceLocator.GetInstance<DeviceInternalStatusesViewModel>(), Visibility.Visible, DependOn.OnlineDevice));
                menuItems.Add(new MenuItem("Security", ResourceLocator.GetInstance<SecurityViewModel>(), Visibility.Visible, DependOn.OnlineDevice));
            }

            foreach (var entry in configuration.Menu)
            {
                var viewModel = ResourceLocator.GetInstance<GeneratedViewModel>();
                // Every screen gets the same ioInfos list, which is built once above. A missing
                // level gives 0 as its limit, and a missing operand collection gives a null name
                // and an empty item list.
                viewModel.CreateControls(entry.ViewConfiguration, ioInfos);

                var menuItem = new MenuItem(entry.Name, viewModel, Visibility.Visible, DependOn.None);
                _visibilityDependence.OnMenuItem(entry, menuItem);
                menuItems.Add(menuItem);
            }

            // The I/O screen is added last, and only when some I/O configuration has at least one
            // item. With no I/O configurations at all, Any is false and the screen is left out.
            if (configuration.IoConfigurations.Any(x => x.IoItems.Count > 0))
            {
                menuItems.Add(new MenuItem("I/O", ResourceLocator.GetInstance<IoViewModel>(), Visibility.Visible, DependOn.None));
            }

            PropertyVault.Default.AssignRules(configuration.PropertyRules);
            PropertyVault.Default.SetDinRules(configuration.DinSets);
            return menuItems;
        }
    }
}
