/*
 * Declares the handler signature for online configuration selector events, receiving sender and
 * OnlineConfigurationSelectorEventArgs.
 */
namespace FMB.Configurator.Events
{
    public delegate void OnlineConfigurationSelectorEventHandler(object sender, OnlineConfigurationSelectorEventArgs args);
}
