/*
 * Runs two ICCID binding operations against the device through the shared CommandExecutor, and
 * reports every outcome as a Result instead of throwing. GetStatus keeps polling until a request
 * succeeds, then parses the response. AskToUnlock first asks the user for an activation code
 * through a Messenger notification, then sends the unlock command and parses the device's reply.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using NLog;
using ResourcesLibrary;
using UI.Core;
using UI.Core.Communication.Commands;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Responses.AdvancedResponses.Parsers;
using UI.Core.EventMessenger;
using UI.Core.Helpers.Enums;

namespace FMB.Configurator.Utils
{
    public static class IccidBindingHelper
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A failed request is retried every 30 seconds until cancellation, but a parse failure
        /// returns at once without retrying.
        /// </summary>
        public static async Task<Result<IccidBindStatus>> GetStatus(CancellationToken cancellationToken)
        {
            var commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();
            while (!cancellationToken.IsCancellationRequested)
            {
                var getBindStatusRequestResult = await commandExecutor.GetIccidBindStatus(cancellationToken);
                if (getBindStatusRequestResult.IsFailure)
                {
                    Log.Error("Failed to retrieve ICCID bind status. Retrying in 30 seconds");
                    try
                    {
                        // Cancellation during the wait makes Task.Delay throw; the catch turns
                        // that into a failed Result.
                        await Task.Delay(30000, cancellationToken);
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception, "Failed to retrieve ICCID bind status.");
                        return Result.Fail<IccidBindStatus>($"{StaticLoc.FailedToRetrieveIccidBindStatus} {exception.Message}");
                    }
                }
                else
                {
                    var parseResult = IccidBindStatusResponseParser.GetValue(getBindStatusRequestResult.Value);
                    if (parseResult.IsFailure)
                    {
                        Log.Error($"Failed to parse ICCID bind status: {parseResult.Error}");
                        return Result.Fail<IccidBindStatus>(parseResult.Error);
                    }

                    return Result.Ok(parseResult.Value);
                }
            }

            // Reached when the token is already cancelled at a loop check.
            Log.Error($"Failed to get ICCID bind status. A task was canceled.");
            return Result.Fail<IccidBindStatus>(StaticLoc.FailedToRetrieveIccidBindStatusTaskCanceled);
        }

        public static async Task<Result<bool>> AskToUnlock(CancellationToken cancellationToken)
        {
            var commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();

            // Turns the two notification callbacks into an awaitable task; the await below ends
            // only when one of the callbacks runs.
            var activationCodeRequestTaskCompletionSource = new TaskCompletionSource<Result<string>>();
            Messenger.Instance.Send(CallbackNotificationEventArgs.IccidActivationCode(
                StaticLoc.EnterIccidActivationCode,
                activationCode => { activationCodeRequestTaskCompletionSource.SetResult(Result.Ok(activationCode)); },
                () => { activationCodeRequestTaskCompletionSource.SetResult(Result.Fail<string>(StaticLoc.IccidBindingCanceled)); }));
            var activationCodeRequestResult = await activationCodeRequestTaskCompletionSource.Task;
            if (activationCodeRequestResult.IsFailure)
            {
                Log.Error("User pressed canceled");
                // A user cancel is reported as Ok(false), not as a failure, so callers can tell it
                // apart from a device or parse error.
                return Result.Ok(false);
            }

            Messenger.Instance.Send(MessageNotificationEventArgs.Processing(StaticLoc.IccidUnlockingInProgress));

            var unlockRequestResult = await commandExecutor.UnlockIccid(activationCodeRequestResult.Value, cancellationToken);
            if (unlockRequestResult.IsFailure)
            {
                Log.Error(unlockRequestResult.Error);
                return Result.Fail<bool>(unlockRequestResult.Error);
            }

            var parseResult = IccidUnlockResponseParser.GetValue(unlockRequestResult.Value);
            if (parseResult.IsFailure)
            {
                Log.Error(parseResult.Error);
                return Result.Fail<bool>(parseResult.Error);
            }

            // Only the Failed code counts as failure here; any other parsed return code falls
            // through to success.
            if (parseResult.Value == IccidUnlockReturnCode.Failed)
            {
                Log.Error("Failed to unlock a device. A device responded to unlock command with status failed");
                return Result.Fail<bool>(StaticLoc.DeviceRespondedToIccidUnlockCommandWithFailed);
            }
            
            // The processing notification is hidden only on this success path.
            Messenger.Instance.Send(new HideNotificationEventArgs());

            return Result.Ok(true);
        }
    }
}
