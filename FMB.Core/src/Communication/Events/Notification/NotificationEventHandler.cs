/*
 * Delegate signature for handlers receiving NotificationEventArgs from a sender.
 */
namespace FMB.Core.Communication.Events.Notification
{
    public delegate void NotificationEventHandler(object sender, NotificationEventArgs e);
}
