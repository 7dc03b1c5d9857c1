/*
 * Shows the device's diagnostic trouble codes and their status, and lets the user read them on
 * demand, clear them and copy them as JSON. CustomControlScan polls every five seconds with a
 * non-forced ExecuteDtcScan, and ReadAsync runs a forced one after sending the read command. Both
 * go through a single-slot semaphore, so a poll that finds a scan running skips its turn, while a
 * forced read waits for it. Each scan reads the status parameter, then the code list, and shows
 * the status text last.
 */
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers.Enums;
using NLog;
using ResourcesLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WPF.Base;

namespace FMB.WpfCore.Controls.Dtc;

public class DtcReader : ControlBase
{
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();
    private readonly IAwaitableCallBackNotification _callBackNotification = ResourceLocator.GetInstance<IAwaitableCallBackNotification>();
    private readonly CommandExecutor _commandExecutor;
    private readonly CurrentDevice _currentDevice;
    /// <summary>
    /// Single slot, so at most one ExecuteDtcScan holds it at a time.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private string _dtcInfoError;
    private List<DtcInfoModel> _dtcInfo;
    private string _dtcStatus = Translator.TranslateDtcStatus((int)FmcanDtcLastAttemptStatus.ScanInProgress);
    private string _dtcStatusError;
    private string _header;
    private bool _isSupported;
    private Visibility _statusVisibility;

    public DtcReader(CommandExecutor commandExecutor, CurrentDevice currentDevice)
    {
        _commandExecutor = commandExecutor;
        _currentDevice = currentDevice;
        StatusVisibility = Visibility.Collapsed;
        ClearAsyncCommand = new AsyncCommand(ClearAsync);
        ReadAsyncCommand = new AsyncCommand(ReadAsync);
        CopyToClipboard = new RelayCommand(OnCopyToClipboard);
    }

    public override bool AllowIoScan => true;

    public override ControlType ControlType => ControlType.DmIo;

    public static DtcReader Create(DtcControl control)
    {
        var anchor = ResourceLocator.GetInstance<DtcReader>();
        anchor.Header = Translator.Translate(control.Label);
        return anchor;
    }

    /// <summary>
    /// After confirmation it sends the clear command, then empties the list and re-reads the status
    /// whether or not the clear worked. The shown status therefore reflects the device after the
    /// attempt, and only then is success or the error reported.
    /// </summary>
    private async Task ClearAsync(CancellationToken cancellationToken)
    {
        var confirmation = await _callBackNotification.Start(NotificationType.BinaryQuestion,
            StaticLoc.ConfirmDtcCanClear, StaticLoc.ClearDtc);

        if (confirmation.IsFailure)
        {
            return;
        }

        DtcStatus = StaticLoc.DtcClearInProgress;
        var resultInfo = await _commandExecutor.OnClearDtcData(cancellationToken).ConfigureAwait(false);

        DtcInfo = [];

        var dtcStatusText = await ExecuteDtcStatusScan(cancellationToken).ConfigureAwait(false);

        DtcStatus = dtcStatusText;

        if (resultInfo.IsFailure)
        {
            DialogPublisher.ShowError(resultInfo.Error, StaticLoc.DtcClearingFailedRetryAgain);
        }
        else
        {
            DialogPublisher.ShowSuccess(StaticLoc.DtcCleared);
        }
    }

    /// <summary>
    /// Once the user confirms and the device accepts the read command, a forced scan runs. A forced
    /// scan waits for any running poll instead of being skipped, and it reports an empty list to
    /// the user.
    /// </summary>
    private async Task ReadAsync(CancellationToken cancellationToken)
    {
        var confirmation = await _callBackNotification.Start(NotificationType.BinaryQuestion,
            StaticLoc.ConfirmDtcRead, StaticLoc.ReadDtc);

        if (confirmation.IsFailure)
        {
            return;
        }

        var resultInfo = await _commandExecutor.OnGetDtcData(cancellationToken).ConfigureAwait(false);

        if (resultInfo.IsFailure)
        {
            DialogPublisher.ShowError(resultInfo.Error);
            return;
        }

        await ExecuteDtcScan(true, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Parses "number:code,code;number:code" into one model per code, each tagged with the number
    /// before its colon. For example, "12:P0001,P0002;34:" yields two models for 12, because "34:"
    /// has nothing after its colon. Segments without a colon, such as the empty piece after a
    /// trailing semicolon, are skipped. Only the first two colon-separated parts of a segment are
    /// used.
    /// </summary>
    private static List<DtcInfoModel> ParseDtcInfo(string infoString)
    {
        if (Debugger.IsAttached)
        {
            infoString = "AAAA:U0073,U0293;BBBB:U0129,U0163";
        }

        var list = new List<DtcInfoModel>();
        var subStrings = infoString.Split(';');

        foreach (var subString in subStrings)
        {
            if (!subString.Contains(':'))
            {
                continue;
            }

            var dtcNumber = subString.Split(':')[0];
            var dtcAsAStringList = subString.Split(':')[1];

            if (string.IsNullOrEmpty(dtcAsAStringList))
            {
                continue;
            }

            var dtcList = dtcAsAStringList.Split(',');

            list.AddRange(dtcList.Select(i => new DtcInfoModel(dtcNumber, i)));
        }

        return list;
    }

    /// <summary>
    /// Copies the list as JSON, one object per code with its Dtc and Module values. A null or empty
    /// list gives an error instead, and any clipboard exception is reported as a copy failure.
    /// </summary>
    private void OnCopyToClipboard()
    {
        if (DtcInfo == null || DtcInfo.Count == 0)
        {
            DialogPublisher.ShowError(StaticLoc.NothingToSave);
            return;
        }

        try
        {
            Clipboard.SetText(JsonSerializer.Serialize(DtcInfo));
            DialogPublisher.ShowSuccess(StaticLoc.DataCopiedSuccessfully);
        }
        catch (Exception)
        {
            DialogPublisher.ShowError(StaticLoc.DataCopyingFailed);
        }
    }

    /// <summary>
    /// Support is decided once, from the device's status protocol feature flags, before polling
    /// starts.
    /// </summary>
    public override async Task CustomControlScan(CancellationToken cancellationToken)
    {
        IsSupported = _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.DtcStatus);

        while (!cancellationToken.IsCancellationRequested)
        {
            await Task.Delay(5000, cancellationToken).ContinueWith(_ =>
            {
                _log.Info("Cancelled during delay");
            }, cancellationToken).ConfigureAwait(false);
            await ExecuteDtcScan(false, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// forceDtcRead is true for user-started reads. It makes the scan wait for the semaphore, shows
    /// the in-progress text and lets ExecuteDtcInfoScan report an empty list.
    /// </summary>
    private async Task ExecuteDtcScan(bool forceDtcRead, CancellationToken cancellationToken)
    {
        DtcStatusError = "";
        DtcInfoError = "";

        // Without the feature the device is not queried; the status shows no data from the ECU and
        // the status line is hidden.
        if (!IsSupported)
        {
            StatusVisibility = Visibility.Collapsed;
            DtcStatusError = "";
            DtcStatus = Translator.TranslateDtcStatus((int)FmcanDtcLastAttemptStatus.NoDataFromEcu);
            DtcStatusValue = FmcanDtcLastAttemptStatus.NoDataFromEcu;
            return;
        }

        // A zero timeout returns false at once if another scan holds the slot.
        if (!await _semaphore.WaitAsync(0, cancellationToken).ConfigureAwait(false))
        {
            if (!forceDtcRead)
            {
                return;
            }

            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
        }

        if (forceDtcRead)
        {
            DtcStatus = StaticLoc.DtcScanInProgress;
        }

        try
        {
            // The status is read first but shown only after the code list, so a forced scan's
            // in-progress text stays until both requests finish.
            var dtcStatusText = await ExecuteDtcStatusScan(cancellationToken).ConfigureAwait(false);
            await ExecuteDtcInfoScan(forceDtcRead, cancellationToken).ConfigureAwait(false);
            DtcStatus = dtcStatusText;
        }
        finally
        {
            try
            {
                _semaphore.Release();
            }
            catch (SemaphoreFullException)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Returns the translated status text for the caller to show. On success it also sets
    /// DtcStatusValue and the status line visibility. On failure the error text becomes the status
    /// and an error dialog appears.
    /// </summary>
    private async Task<string> ExecuteDtcStatusScan(CancellationToken cancellationToken)
    {
        DtcStatusError = "";
        var resultStatus = await _commandExecutor
            .GetSingleParameterDataAsync(DeviceStatusParameterId.DtcStatus, cancellationToken)
            .ConfigureAwait(false);

        var dtcStatusText = "";

        if (resultStatus.IsFailure)
        {
            DtcStatusError = resultStatus.Error;
            DtcStatusValue = FmcanDtcLastAttemptStatus.InternalError;
            dtcStatusText = resultStatus.Error;
            DialogPublisher.ShowError(resultStatus.Error, StaticLoc.DtcReadingFailedRetryAgain);
        }
        else
        {
            DtcStatusError = string.Empty;
            // Payload bytes 3 to 6 hold the status most significant byte first. Reversing them
            // suits BitConverter on a little-endian machine, so 00 00 00 02 becomes 02 00 00 00,
            // which decodes to 2. A status of 0 hides the status line.
            var statusResult = BitConverter.ToInt32(resultStatus.Value.Payload.Skip(3).Take(4).Reverse().ToArray());

            dtcStatusText = Translator.TranslateDtcStatus(statusResult);
            StatusVisibility = statusResult == 0 ? Visibility.Collapsed : Visibility.Visible;
            DtcStatusValue = (FmcanDtcLastAttemptStatus)statusResult;
        }

        return dtcStatusText;
    }

    /// <summary>
    /// Drops the first four payload bytes, decodes the rest as UTF-8 and replaces DtcInfo with the
    /// parsed list. On failure the previous list is kept, and the error is stored and shown.
    /// </summary>
    private async Task ExecuteDtcInfoScan(bool forceDtcRead, CancellationToken cancellationToken)
    {
        DtcInfoError = "";

        var resultInfo = await _commandExecutor
            .GetSingleParameterDataAsync(DeviceStatusParameterId.DtcInfo, cancellationToken)
            .ConfigureAwait(false);

        if (resultInfo.IsFailure)
        {
            DtcInfoError = resultInfo.Error;
            DialogPublisher.ShowError(resultInfo.Error, StaticLoc.DtcReadingFailedRetryAgain);
            return;
        }

        DtcInfoError = "";
        DtcInfo = ParseDtcInfo(Encoding.UTF8.GetString(resultInfo.Value.Payload.Skip(4).ToArray()));

        if (!forceDtcRead)
        {
            // No need to show error modals when there is no button tapped to read DTC info, should also return since no DTC count code snippet can be reached
            return;
        }

        // Reached only on a forced read, where an empty list is reported as a success message.
        if (DtcInfo?.Count == 0)
        {
            DialogPublisher.ShowSuccess(StaticLoc.NoDtcFound);
        }
    }

    #region Properties

    public string DtcStatus
    {
        get => _dtcStatus;
        set => SetProperty(ref _dtcStatus, value);
    }

    /// <summary>
    /// Set without SetProperty, unlike the properties around it, so it raises no change
    /// notification.
    /// </summary>
    public FmcanDtcLastAttemptStatus DtcStatusValue { get; set; }

    public string DtcStatusError
    {
        get => _dtcStatusError;
        set => SetProperty(ref _dtcStatusError, value);
    }

    public string DtcInfoError
    {
        get => _dtcInfoError;
        set => SetProperty(ref _dtcInfoError, value);
    }

    public List<DtcInfoModel> DtcInfo
    {
        get => _dtcInfo;
        set => SetProperty(ref _dtcInfo, value);
    }

    public Visibility StatusVisibility
    {
        get => _statusVisibility;
        set => SetProperty(ref _statusVisibility, value);
    }

    public bool IsSupported
    {
        get => _isSupported;
        set => SetProperty(ref _isSupported, value);
    }

    public string Header
    {
        get => _header;
        set => SetProperty(ref _header, value);
    }

    #endregion

    public IAsyncCommand ReadAsyncCommand { get; }
    public IAsyncCommand ClearAsyncCommand { get; }

    public RelayCommand CopyToClipboard { get; set; }
}
