/*
 * Base for notifications: a type plus header, message and details, all publicly settable.
 */
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Communication.Events.Notification;

public abstract class NotificationEventArgs : EventArgs
{
    public NotificationType NotificationType { get; set; }

    public string Header { get; set; }

    public string Message { get; set; }

    public string Details { get; set; }
}
