/*
 * Declares the handler signature for multiple-devices notifications, receiving the sender and
 * MultipleDevicesEventArgs.
 */
namespace FMB.Configurator.Events
{
    public delegate void MultipleDevicesEventHandler(object sender, MultipleDevicesEventArgs args);
}
