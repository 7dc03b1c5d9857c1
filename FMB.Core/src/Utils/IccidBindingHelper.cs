/*
 * Runs two device exchanges for SIM ICCID binding: polling the bind status, and unlocking with a
 * code the user enters. Both get the command executor from the service locator and report problems
 * as Result values instead of throwing. The status poll retries command failures every 30 seconds
 * until cancelled. The unlock flow asks for a code through a messenger notification, waits for the
 * user's answer, then sends the unlock command and parses its response.
 */
using Configurator.Shared.Functional;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Communication.Responses.AdvancedResponses.Parsers;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers.Enums;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FMB.Core.Utils
{
    public static class IccidBindingHelper
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A failed parse ends the loop at once; only failures of the command itself are retried.
        /// </summary>
        public static async Task<Result<IccidBindStatus>> GetStatus(CancellationToken cancellationToken)
        {
            var commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();

            while (!cancellationToken.IsCancellationRequested)
            {
                var getBindStatusResult = await commandExecutor.GetIccidBindStatus(cancellationToken);

                if (getBindStatusResult.IsFailure)
                {
                    Log.Error("Failed to retrieve ICCID bind status. Retrying in 30 seconds");
                    try
                    {
                        // Cancellation during the wait throws here and returns a failure carrying
                        // the exception message. Cancellation noticed at the loop check returns
                        // the separate cancelled message below.
                        await Task.Delay(30_000, cancellationToken);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failed to retrieve ICCID bind status.");
                        return Result.Fail<IccidBindStatus>(ResourcesLibrary.StaticLoc.FailedToRetrieveIccidBindStatus + " " + ex.Message);
                    }
                }

                var statusParsingResult = IccidBindStatusResponseParser.GetValue(getBindStatusResult.Value);
                if (statusParsingResult.IsFailure)
                {
                    Log.Error($"Failed to parse ICCID bind status: {statusParsingResult.Error}");
                    return Result.Fail<IccidBindStatus>(statusParsingResult.Error);
                }

                return Result.Ok(statusParsingResult.Value);
            }

            Log.Error("Failed to get ICCID bind status. A task was canceled.");
            return Result.Fail<IccidBindStatus>(ResourcesLibrary.StaticLoc.FailedToRetrieveIccidBindStatusTaskCanceled);
        }

        public static async Task<Result<bool>> AskToUnlock(CancellationToken cancellationToken)
        {
            var commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();
            // Completed by whichever of the two callbacks the notification invokes, turning the
            // user's answer into an awaitable result.
            var activationCodeRequestTaskCompletionSource = new TaskCompletionSource<Result<String>>();

            Messenger.Instance.Send(CallbackNotificationEventArgs.IccidActivationCode(
                ResourcesLibrary.StaticLoc.EnterIccidActivationCode,
                activationCode =>
                    {
                        activationCodeRequestTaskCompletionSource.SetResult(Result.Ok(activationCode));
                    },
                () =>
                {
                    activationCodeRequestTaskCompletionSource.SetResult(
                        Result.Fail<string>(ResourcesLibrary.StaticLoc.IccidBindingCanceled));
                }));

            // The token is not observed during this wait; it reaches only the unlock command.
            Result<string> activationCodeResult = await activationCodeRequestTaskCompletionSource.Task;

            if (activationCodeResult.IsFailure)
            {
                Log.Error("User pressed canceled");
                // A user cancel counts as a successful answer of false, not as a failure.
                return Result.Ok(false);
            }

            DialogPublisher.ShowProcessing(ResourcesLibrary.StaticLoc.IccidUnlockingInProgress);

            var iccidUnlockResult = await commandExecutor.UnlockIccid(activationCodeResult.Value, cancellationToken);

            if (iccidUnlockResult.IsFailure)
            {
                Log.Error(iccidUnlockResult.Error);
                return Result.Fail<bool>(iccidUnlockResult.Error);
            }

            Result<IccidUnlockReturnCode> iccidUnlockValue = IccidUnlockResponseParser.GetValue(iccidUnlockResult.Value);

            if (iccidUnlockValue.IsFailure)
            {
                Log.Error(iccidUnlockValue.Error);
                return Result.Fail<bool>(iccidUnlockValue.Error);
            }

            // Any return code other than Failed counts as unlocked.
            if (iccidUnlockValue.Value == IccidUnlockReturnCode.Failed)
            {
                Log.Error("Failed to unlock a device. A device responded to unlock command with status failed");
                return Result.Fail<bool>(ResourcesLibrary.StaticLoc.DeviceRespondedToIccidUnlockCommandWithFailed);
            }

            // Dialogs are hidden only on this success path.
            DialogPublisher.HideAll();
            return Result.Ok(true);
        }
    }
}
