/*
 * Text-only notification. The factories fix the type to success, failure, info, coordinates or
 * processing and put the text in Message, leaving Header and Details unset.
 */
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Communication.Events.Notification;

public class MessageNotificationEventArgs : NotificationEventArgs
{
    public MessageNotificationEventArgs(NotificationType statusType, string message)
    {
        NotificationType = statusType;
        Message = message;
    }

    public static MessageNotificationEventArgs Success(string successMessage)
    {
        return new MessageNotificationEventArgs(NotificationType.Success, successMessage);
    }

    public static MessageNotificationEventArgs Failure(string failureMessage)
    {
        return new MessageNotificationEventArgs(NotificationType.Failure, failureMessage);
    }

    /// <summary>
    /// Joins the two texts with ": ". An errorMessage longer than 100 characters is cut to its
    /// first 100 plus "...", so a 150-character error becomes 103 characters. A null errorMessage
    /// throws when Length is read.
    /// </summary>
    public static MessageNotificationEventArgs Failure(string failureMessage, string errorMessage)
    {
        if (errorMessage.Length > 100)
        {
            errorMessage = errorMessage.Substring(0, 100) + "...";
        }
        return new MessageNotificationEventArgs(NotificationType.Failure, failureMessage + ": "+ errorMessage);
    }

    public static MessageNotificationEventArgs Info(string infoMessage)
    {
        return new MessageNotificationEventArgs(NotificationType.Info, infoMessage);
    }

    /// <summary>
    /// The coordinates text is passed through unchanged as the message.
    /// </summary>
    public static MessageNotificationEventArgs Coordinates(string coordinates)
    {
        return new MessageNotificationEventArgs(NotificationType.Coordinates, coordinates);
    }

    public static MessageNotificationEventArgs Processing(string message)
    {
        return new MessageNotificationEventArgs(NotificationType.Processing, message);
    }
}
