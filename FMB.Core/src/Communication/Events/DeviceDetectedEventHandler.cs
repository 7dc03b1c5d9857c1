/*
 * Delegate signature for handlers receiving DeviceDetectedEventArgs from a sender.
 */
namespace FMB.Core.Communication.Events
{
    public delegate void DeviceDetectedEventHandler(object sender, DeviceDetectedEventArgs e);
}
