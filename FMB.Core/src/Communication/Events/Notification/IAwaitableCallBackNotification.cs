/*
 * Contract for showing a notification with a type, message, header and optional details, which is
 * awaited until it yields a Result.
 */
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core.Helpers.Enums;

namespace FMB.Core.Communication.Events.Notification;

public interface IAwaitableCallBackNotification
{
    Task<Result> Start(NotificationType notificationType, string message, string header, string? details = null);

    Task<Result> StartCustomFwUpdateMessage();
}
