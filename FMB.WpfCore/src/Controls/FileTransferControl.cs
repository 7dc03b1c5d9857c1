/*
 * Binds one file path on the device to four async commands: upload, download, file info query and
 * delete. Each command first checks that the current device is not in offline configuration and
 * that its StatusProtocolFeatures flags include the needed capability. It then opens a file dialog
 * where one is needed, calls the shared command executor and reports the Result through the log
 * and DialogPublisher. A successful upload or delete is followed by a file info request, so
 * DeviceFileInfo shows the device's state after the change. The extension of the device path sets
 * the filter of both file dialogs.
 */
using System.IO;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels.Enums;
using FMB.Core;
using FMB.Core.Communication;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Localization;
using Microsoft.Win32;
using ResourcesLibrary;
using WPF.Base;
using WPF.Base.Extras;
using UiControl = Configuration.Generator.Shared.XmlModels.UiControls.FileTransfer;
using Results = Configurator.Shared.Functional.Result;

namespace FMB.WpfCore.Controls;

public class FileTransferControl : ControlBase, ILocalizable
{
    private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
    private readonly ICommunication _commandExecutor;
    /// <summary>
    /// Resolved once from the service locator, but ConfigurationType and StatusProtocolFeatures are
    /// read again on each command, so changes to the connection after construction are seen.
    /// </summary>
    private readonly CurrentDevice _currentDevice = ResourceLocator.GetInstance<CurrentDevice>();
    /// <summary>
    /// Path.GetExtension keeps the leading dot, so a device path ending in ".txt" gives the dialog
    /// filter "Files (*.txt)|*.txt".
    /// </summary>
    private readonly string _extension;
    private readonly string _fileInDevicePath;
    private bool _deleteAllowed;
    private DeviceFileInfo _deviceFileInfo;
    private TransferType _fileTransferType;
    private string _text;

    /// <summary>
    /// Private, so instances come only from Create; the label is kept raw as LocalizationKey next
    /// to its translated Text.
    /// </summary>
    private FileTransferControl(string label, string path)
    {
        LocalizationKey = label;
        Text = Translator.Translate(label);
        UploadCommand = new (OnFileUpload);
        DownloadCommand = new (OnFileDownload);
        FileInfoCommand = new (OnGetFileInfo);
        DeleteCommand = new (OnFileDelete);
        _commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();

        _fileInDevicePath = path;
        _extension = Path.GetExtension(_fileInDevicePath);
    }

    public TransferType FileTransferType
    {
        get => _fileTransferType;
        set => SetProperty(ref _fileTransferType, value);
    }

    public bool DeleteAllowed
    {
        get => _deleteAllowed;
        set => SetProperty(ref _deleteAllowed, value);
    }

    public DeviceFileInfo DeviceFileInfo
    {
        get => _deviceFileInfo;
        set => SetProperty(ref _deviceFileInfo, value);
    }

    public override ControlType ControlType => ControlType.FileTransfer;

    public AsyncCommand UploadCommand { get; }

    public AsyncCommand DownloadCommand { get; }

    public AsyncCommand FileInfoCommand { get; }

    public AsyncCommand DeleteCommand { get; }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public string PropertyId { get; }
    public string LocalizationKey { get; }
    public object[] Params { get; }

    private async Task OnFileUpload(CancellationToken cancellationToken)
    {
        if (_currentDevice.ConfigurationType == ConfigurationType.Offline)
        {
            DialogPublisher.ShowError(StaticLoc.ConnectForUpload);
            return;
        }

        // The stored feature value is cast to the flags enum, and HasFlag needs the
        // FileOperationProtocol bit to be set; other bits don't matter.
        if (!((StatusProtocolFeatures)_currentDevice.StatusProtocolFeatures).HasFlag(StatusProtocolFeatures.FileOperationProtocol))
        {
            DialogPublisher.ShowError(StaticLoc.FirmwareNotSupportUpload);
            return;
        }

        Log.Info("Will be uploading file to device");
        var fileDialog = OpenFileDialogAdapter.Create(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"Files (*{_extension})|*{_extension}", StaticLoc.SelectFileThatWillBeUploadedToDevice);
        if (fileDialog.ShowDialog() == false)
        {
            return;
        }

        // The local file chosen by the user is the source, and the fixed device path from the
        // model is the destination.
        Results result = await _commandExecutor.UploadFileToDevice(fileDialog.FileName, _fileInDevicePath, cancellationToken);

        if (result.IsFailure)
        {
            Log.Error($"Failed to upload file. {result.Error}");
            DialogPublisher.ShowError(result.Error);
            return;
        }

        Log.Info("Finished uploading file");
        DialogPublisher.ShowSuccess(StaticLoc.FileUploaded);
        // Refreshes size and timestamp with the same token, so cancelling after the upload also
        // stops the refresh.
        await OnGetFileInfo(cancellationToken);
    }

    private async Task OnFileDownload(CancellationToken cancellationToken)
    {
        if (_currentDevice.ConfigurationType == ConfigurationType.Offline)
        {
            DialogPublisher.ShowError(StaticLoc.ConnectForDownload);
            return;
        }

        if (!((StatusProtocolFeatures)_currentDevice.StatusProtocolFeatures).HasFlag(StatusProtocolFeatures.FileOperationProtocol))
        {
            DialogPublisher.ShowError(StaticLoc.FirmwareNotSupportDownload);
            return;
        }

        Log.Info("Will be downloading file from device");
        var fileDialog = new SaveFileDialog
        {
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            Filter = $"Files (*{_extension})|*{_extension}"
        };

        // Anything other than true, either false or null, cancels before any device call is made.
        if (fileDialog.ShowDialog() is not true)
        {
            return;
        }

        Results result = await _commandExecutor.DownloadFileFromDevice(fileDialog.FileName, _fileInDevicePath, cancellationToken);

        if (result.IsFailure)
        {
            Log.Error($"Failed to download file. {result.Error}");
            DialogPublisher.ShowError(result.Error);
            return;
        }

        Log.Info("Finished downloading file");
        DialogPublisher.ShowSuccess(StaticLoc.FileDownloaded);
    }

    private async Task OnGetFileInfo(CancellationToken cancellationToken)
    {
        // Resets the info to zero size and time first, so every early return below (offline,
        // unsupported firmware, failed request) leaves zeros rather than the values of an earlier
        // file.
        DeviceFileInfo = new (0, 0);
        if (_currentDevice.ConfigurationType == ConfigurationType.Offline)
        {
            return;
        }

        // Uses a different feature bit than the other commands; a device may allow file operations
        // yet not info by path.
        if (!((StatusProtocolFeatures)_currentDevice.StatusProtocolFeatures).HasFlag(StatusProtocolFeatures.FileInfoRequestByPath))
        {
            Log.Error("Firmware does not support sending file info request by path.");
            return;
        }

        Log.Info($"Will be requesting file info of file: {_fileInDevicePath}");

        Configurator.Shared.Functional.Result<DeviceFileInfo> result = await _commandExecutor.RequestFileInfo(_fileInDevicePath, cancellationToken);

        // Failures are only logged and no dialog is shown, because this runs on its own and also
        // right after an upload or delete.
        if (result.IsFailure)
        {
            Log.Error($"Failed to get file info of file: {_fileInDevicePath}. Reason: {result.Error}");
            return;
        }

        DeviceFileInfo = result.Value;
        Log.Info($"Received file info: TimeStamp[{DeviceFileInfo.TimeStamp}], FileSize[{DeviceFileInfo.FileSize}].");
    }

    private async Task OnFileDelete(CancellationToken cancellationToken)
    {
        if (_currentDevice.ConfigurationType == ConfigurationType.Offline)
        {
            DialogPublisher.ShowError(StaticLoc.ConnectForDelete);
            return;
        }

        if (!((StatusProtocolFeatures)_currentDevice.StatusProtocolFeatures).HasFlag(StatusProtocolFeatures.FileOperationProtocol))
        {
            DialogPublisher.ShowError(StaticLoc.FirmwareNotSupportDelete);
            return;
        }

        Log.Info($"Will be requesting to delete a file: {_fileInDevicePath}");
        // The executor takes a batch of paths, so the single path is wrapped in a one-element
        // array.
        Results result = await _commandExecutor.DeleteFilesFromDevice(new[] { _fileInDevicePath }, cancellationToken);

        if (result.IsFailure)
        {
            Log.Error($"Failed to delete file: {_fileInDevicePath}. Reason: {result.Error}");
            DialogPublisher.ShowError(result.Error);
            return;
        }

        Log.Info("Finished deleting file");
        DialogPublisher.ShowSuccess(StaticLoc.FileDeleted);
        await OnGetFileInfo(cancellationToken);
    }

    /// <summary>
    /// Copies transfer type and the delete permission from the XML model after construction,
    /// through the notifying setters.
    /// </summary>
    public static FileTransferControl Create(UiControl fileTransfer) =>
        new (fileTransfer.Label, fileTransfer.Path) { FileTransferType = fileTransfer.TransferType, DeleteAllowed = fileTransfer.AllowDelete };
}
