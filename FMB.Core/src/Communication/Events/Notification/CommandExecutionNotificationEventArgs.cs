/*
 * Notification that hands an AsyncCommand to its receiver, together with a NotificationType naming
 * the operation: log, dump or Acc capture, or files uploading, downloading or deleting. The
 * constructor is private, so instances come only from the six factories.
 */
using FMB.Core.Helpers.Enums;
using WPF.Base;

namespace FMB.Core.Communication.Events.Notification;

public class CommandExecutionNotificationEventArgs : NotificationEventArgs
{
    /// <summary>
    /// Sets only Command and NotificationType. The inherited Header, Message and Details stay null,
    /// so receivers get no text with these notifications.
    /// </summary>
    private CommandExecutionNotificationEventArgs(NotificationType notificationType, AsyncCommand command)
    {
        Command = command;
        NotificationType = notificationType;
    }

    /// <summary>
    /// Has a public setter, so the command can be replaced after a factory builds the notification.
    /// </summary>
    public AsyncCommand Command { get; set; }

    public static CommandExecutionNotificationEventArgs LogCapture(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.LogCapture, asyncCommand);
    }

    public static CommandExecutionNotificationEventArgs DumpCapture(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.DumpCapture, asyncCommand);
    }

    public static CommandExecutionNotificationEventArgs AccCapture(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.AccCapture, asyncCommand);
    }

    public static CommandExecutionNotificationEventArgs FilesUploading(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.FilesUploading, asyncCommand);
    }

    public static CommandExecutionNotificationEventArgs FilesDownloading(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.FilesDownloading, asyncCommand);
    }

    public static CommandExecutionNotificationEventArgs FilesDeleting(AsyncCommand asyncCommand)
    {
        return new CommandExecutionNotificationEventArgs(NotificationType.FilesDeleting, asyncCommand);
    }
}
