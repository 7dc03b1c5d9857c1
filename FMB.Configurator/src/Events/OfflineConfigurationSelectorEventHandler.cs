/*
 * Declares the handler signature for offline configuration selector events, receiving sender and
 * OfflineConfigurationSelectorEventArgs.
 */
using FMB.Portation;
using Configurator.Shared.Functional;

namespace FMB.Configurator.Events
{
    public delegate void OfflineConfigurationSelectorEventHandler(object sender, OfflineConfigurationSelectorEventArgs args);
}
