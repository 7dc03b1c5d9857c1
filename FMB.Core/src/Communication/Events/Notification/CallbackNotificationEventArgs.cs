/*
 * Notification that waits for the user's answer. Besides the text fields inherited from
 * NotificationEventArgs, it carries a positive callback that takes a string, a negative callback
 * and an optional cancel callback. The static factories fix the NotificationType and choose which
 * fields are filled, so receivers invoke the callback that matches the chosen answer.
 */
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Communication.Events.Notification;

public class CallbackNotificationEventArgs : NotificationEventArgs
{
    /// <summary>
    /// Full form. cancelCallback stays null unless it is supplied, and among the factories here
    /// only SaveConfiguration supplies it.
    /// </summary>
    public CallbackNotificationEventArgs(NotificationType statusType, string message, string header, string? details, Action<string> positiveCallback, Action negativeCallback, Action? cancelCallback = null)
    {
        NotificationType = statusType;
        Message = message;
        Header = header;
        Details = details;
        PositiveCallback = positiveCallback;
        NegativeCallback = negativeCallback;
        CancelCallBack = cancelCallback;
    }

    /// <summary>
    /// Short form: Message, Header, Details and CancelCallBack are left unset and keep their
    /// default of null.
    /// </summary>
    public CallbackNotificationEventArgs(NotificationType statusType, Action<string> positiveCallback, Action negativeCallback)
    {
        NotificationType = statusType;
        PositiveCallback = positiveCallback;
        NegativeCallback = negativeCallback;
    }

    public Action<string> PositiveCallback { get; }

    public Action NegativeCallback { get; }

    public Action? CancelCallBack { get; }

    public static CallbackNotificationEventArgs FirmwareUpgradeCustomWarning(Action<string> yesCallback, Action noCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.FirmwareUpgradeCustomWarning, yesCallback, noCallback);
    }

    public static CallbackNotificationEventArgs Warning(string header, string message, Action leaveCallBack)
    {
        // Takes the header first, unlike the other factories, and passes the two on in the
        // constructor's message-then-header order. The positive callback is null, so only
        // NegativeCallback, filled from leaveCallBack, is set.
        return new CallbackNotificationEventArgs(NotificationType.Warning, message, header, null, null, leaveCallBack);
    }

    /// <summary>
    /// The only factory that fills all three answers: save, don't save and cancel.
    /// </summary>
    public static CallbackNotificationEventArgs SaveConfiguration(string message, string header, Action<string> saveCallback, Action notSaveCallBack, Action cancelCallBack)
    {
        return new CallbackNotificationEventArgs(NotificationType.SaveConfiguration, message, header, null, saveCallback, notSaveCallBack, cancelCallBack);
    }

    public static CallbackNotificationEventArgs YesNo(string message, string header, string? details, Action<string> yesCallback, Action noCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.YesNo, message, header, details, yesCallback, noCallback);
    }

    /// <summary>
    /// Keyword, Pin, Unlock, Disconnect and IccidActivationCode share one shape: a message with no
    /// header or details, an OK callback that receives the entered string, and a cancel callback
    /// stored as NegativeCallback.
    /// </summary>
    public static CallbackNotificationEventArgs Keyword(string message, Action<string> okCallback, Action cancelCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.KeywordInput, message, null, null, okCallback, cancelCallback);
    }

    public static CallbackNotificationEventArgs Pin(string message, Action<string> okCallback, Action cancelCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.PinInput, message, null, null, okCallback, cancelCallback);
    }

    public static CallbackNotificationEventArgs Unlock(string message, Action<string> okCallback, Action cancelCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.Unlock, message, null, null, okCallback, cancelCallback);
    }

    public static CallbackNotificationEventArgs Disconnect(string message, Action<string> okCallback, Action cancelCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.Disconnect, message, null, null, okCallback, cancelCallback);
    }

    public static CallbackNotificationEventArgs IccidActivationCode(string message, Action<string> okCallback, Action cancelCallback)
    {
        return new CallbackNotificationEventArgs(NotificationType.IccidActivationCodeInput, message, null, null, okCallback, cancelCallback);
    }
}
