/*
 * Chooses the WPF data template for a connection-state value. Online and Offline get their own
 * templates, and null or any other ConfigurationType value gets NotSetTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using FMB.Core.Conventions;

namespace FMB.Configurator.ConnectedDeviceStatus
{
    public class ConnectedDeviceStatusTemplateSelector : DataTemplateSelector
    {
        public DataTemplate? NotSetTemplate { get; set; }
        public DataTemplate? OnlineTemplate { get; set; }
        public DataTemplate? OfflineTemplate { get; set; }

        public override DataTemplate SelectTemplate(object? item, DependencyObject container)
        {
            if(item == null)
            {
                return NotSetTemplate!;
            }

            // Unboxing cast: the item must be a boxed ConfigurationType, or this throws
            // InvalidCastException.
            var value = (ConfigurationType)item;

            return value switch {
                ConfigurationType.NotSet => NotSetTemplate!,
                ConfigurationType.Online => OnlineTemplate!,
                ConfigurationType.Offline => OfflineTemplate!,
                _ => NotSetTemplate!,
            };
        }
    }
}
