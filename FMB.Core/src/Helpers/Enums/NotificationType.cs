namespace FMB.Core.Helpers.Enums;

/// <summary>
/// Kinds of dialog the notification events ask the main window to show. BinaryQuestion is another
/// name of the YesNo prompt.
/// </summary>
public enum NotificationType
{
    Info,
    Success,
    Warning,
    Failure,
    Processing,
    Hide,
    YesNo,
    BinaryQuestion = YesNo,
    Disconnect,
    KeywordInput,
    Unlock,
    PinInput,
    IccidActivationCodeInput,
    SaveConfiguration,
    Coordinates,
    FirmwareUpgradeCustomWarning,
    LogCapture,
    DumpCapture,
    AccCapture,
    FilesUploading,
    FilesDownloading,
    FilesDeleting
}
