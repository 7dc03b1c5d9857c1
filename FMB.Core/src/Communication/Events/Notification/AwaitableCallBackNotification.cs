/*
 * Turns callback-based prompts into awaitable results. Each method creates a TaskCompletionSource,
 * sends a callback notification through the Messenger singleton, and waits until a callback
 * completes the task: the positive callback gives Ok, the negative one gives Fail.
 */
using FMB.Core.EventMessenger;
using FMB.Core.Helpers.Enums;
using System.Threading.Tasks;
using FunctionalResult = Configurator.Shared.Functional.Result;

namespace FMB.Core.Communication.Events.Notification;

public class AwaitableCallBackNotification : IAwaitableCallBackNotification
{
    public async Task<FunctionalResult> Start(NotificationType notificationType, string message, string header, string? details = null)
    {
        // Each call gets its own completion source. SetResult throws if the task is already
        // complete, so the receiver must invoke only one of the two callbacks.
        var taskCompletionSource = new TaskCompletionSource<FunctionalResult>();
        // Only YesNo sends a prompt. For any other type the task fails at once.
        if (notificationType == NotificationType.YesNo)
        {
            Messenger.Instance.Send(CallbackNotificationEventArgs.YesNo(message, header, details,
                _ =>
                {
                    // The string passed to the positive callback is discarded; only which callback
                    // runs decides the result.
                    taskCompletionSource.SetResult(FunctionalResult.Ok());
                },
                () =>
                {
                    taskCompletionSource.SetResult(FunctionalResult.Fail("Request was cancelled"));
                }));
        }
        else
        {
            taskCompletionSource.SetResult(FunctionalResult.Fail("Unsupported notification type"));
        }

        return await taskCompletionSource.Task;
    }

    public async Task<FunctionalResult> StartCustomFwUpdateMessage()
    {
        var taskCompletionSource = new TaskCompletionSource<FunctionalResult>();
        // Same pattern for the custom firmware warning, which has no message, header or details.
        Messenger.Instance.Send(CallbackNotificationEventArgs.FirmwareUpgradeCustomWarning(
                _ =>
                {
                    taskCompletionSource.SetResult(FunctionalResult.Ok());
                },
                () =>
                {
                    taskCompletionSource.SetResult(FunctionalResult.Fail("Request was cancelled"));
                }));

        return await taskCompletionSource.Task;
    }
}
