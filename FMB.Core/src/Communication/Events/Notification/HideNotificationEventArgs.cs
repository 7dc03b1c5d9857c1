/*
 * Notification of type Hide with no text fields set.
 */
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Communication.Events.Notification;

public class HideNotificationEventArgs : NotificationEventArgs
{
    public HideNotificationEventArgs()
    {
        NotificationType = NotificationType.Hide;
    }
}
