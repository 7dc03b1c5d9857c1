/*
 * Static shortcuts for raising notifications. Each method wraps its text in a
 * MessageNotificationEventArgs of one kind (success, info, failure, coordinates or processing) and
 * sends it through the shared Messenger.Instance. HideAll sends a HideNotificationEventArgs
 * instead.
 */
using FMB.Core.Communication.Events.Notification;
using Configurator.Shared.Functional;

namespace FMB.Core.EventMessenger;

public static class DialogPublisher
{
    public static void ShowSuccess(string message)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Success(message));
    }

    public static void ShowInfo(string message)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Info(message));
    }

    public static void ShowError(string message)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Failure(message));
    }

    public static void ShowError(string failureMessage, string errorMessage)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Failure(failureMessage, errorMessage));
    }

    public static void ShowCoordinates(string coordinates)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Coordinates(coordinates));
    }

    public static void ShowProcessing(string message)
    {
        Messenger.Instance.Send(MessageNotificationEventArgs.Processing(message));
    }

    /// <summary>
    /// Shows successMessage only when the result succeeded; on failure the success text is dropped
    /// and result.Error is shown as a failure.
    /// </summary>
    public static void ShowResult(Result result, string successMessage)
    {
        if (result.IsSuccess)
        {
            ShowSuccess(successMessage);
            return;
        }

        ShowError(result.Error);
    }

    public static void HideAll()
    {
        Messenger.Instance.Send(new HideNotificationEventArgs());
    }
}
