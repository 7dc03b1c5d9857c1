/*
 * Runs the security operations of the connected device through CommandExecutor. Keyword and SIM
 * outcomes are written onto their models as flags and a message. Certificate outcomes appear as
 * dialogs. After each change the state is reloaded from the device. OnChangedInit resets both
 * models, then loads the keyword status, the SIM state and the certificate list, one after
 * another. The SIM refresh also writes Sim1Status into the shared CurrentDevice.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Communication;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.DeviceDataExport;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers;
using FMB.Core.SettingsService;
using Microsoft.Win32;
using FMB.WpfCore.InternalStatuses;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.Configurator.Security
{
    /// <summary>
    /// The security screen of a connected device: its keyword (set, change, remove), the PIN of its
    /// active SIM (enter PIN or PUK, enable, disable, change) and its TLS certificate files (list,
    /// upload, download, delete).
    /// </summary>
    public class SecurityViewModel : ViewModel
    {
        private readonly CommandExecutor _commandExecutor;
        private readonly CurrentDevice _currentDevice;

        public SecurityViewModel(CommandExecutor commandExecutor, CurrentDevice currentDevice)
        {
            _commandExecutor = commandExecutor;
            _currentDevice = currentDevice;
            // The entries' checks are the models' own (IDataErrorInfo): an entry they refuse
            // leaves its command disabled, so it is not sent.
            SetKeywordAsyncCommand = new AsyncCommand(token => Keyword(_commandExecutor.SetKeyword(KeywordModel.SetKeywordText, KeywordModel.SetKeywordTextRepeat, token)),
                () => KeywordModel.SetKeywordValid);
            // Both the old and the new keyword must pass the model's checks before a change can be
            // sent.
            ChangeKeywordAsyncCommand = new AsyncCommand(token => Keyword(_commandExecutor.ChangeKeyword(KeywordModel.ChangeOldKeyword, KeywordModel.ChangeNewKeyword, token)),
                () => KeywordModel.ChangeOldKeywordValid && KeywordModel.ChangeNewKeywordValid);
            // The keyword is entered first. RemoveKeyword is sent only when the device reports
            // that entry as authorized. Otherwise the entry's own info is wrapped as a successful
            // result and shown as is, so a wrong keyword shows the device's answer to the entry.
            RemoveKeywordAsyncCommand = new AsyncCommand(token => Keyword(_commandExecutor.EnterKeyword(KeywordModel.RemoveKeyword, token)
                .OnSuccess(info => info.IsAuthorized ? _commandExecutor.RemoveKeyword(token) : Task.FromResult(Result.Ok(info)))));
            // These pass the PIN to check as currentPin and a second value as newPin. Single-entry
            // operations send an empty string as the new PIN. EnterPuk sends the PUK with the
            // EnterPin field as the new PIN, and ChangePin sends ChangePin1 then ChangePin2. Each
            // command is enabled only when all the fields it uses pass the model's checks.
            EnterPinAsyncCommand = new AsyncCommand(token => SimPin(SimPinOperationCode.EnterPin, SimPinModel.EnterPin, string.Empty, token),
                () => SimPinAccepted(nameof(SimPinModel.EnterPin)));
            EnterPukAsyncCommand = new AsyncCommand(token => SimPin(SimPinOperationCode.EnterPuk, SimPinModel.EnterPuk, SimPinModel.EnterPin, token),
                () => SimPinAccepted(nameof(SimPinModel.EnterPuk), nameof(SimPinModel.EnterPin)));
            EnablePinAsyncCommand = new AsyncCommand(token => SimPin(SimPinOperationCode.EnablePin, SimPinModel.EnablePin, string.Empty, token),
                () => SimPinAccepted(nameof(SimPinModel.EnablePin)));
            DisablePinAsyncCommand = new AsyncCommand(token => SimPin(SimPinOperationCode.DisablePin, SimPinModel.DisablePin, string.Empty, token),
                () => SimPinAccepted(nameof(SimPinModel.DisablePin)));
            ChangePinAsyncCommand = new AsyncCommand(token => SimPin(SimPinOperationCode.ChangePin, SimPinModel.ChangePin1, SimPinModel.ChangePin2, token),
                () => SimPinAccepted(nameof(SimPinModel.ChangePin1), nameof(SimPinModel.ChangePin2)));
            // The certificate commands have no enabling check. Delete and download act on whatever
            // rows are checked at the moment they run.
            UploadCertificatesAsyncCommand = new AsyncCommand(OnUploadCertificates);
            DownloadCertificatesAsyncCommand = new AsyncCommand(OnDownloadCertificates);
            DeleteCertificatesAsyncCommand = new AsyncCommand(OnDeleteCertificates);
        }

        public KeywordModel KeywordModel { get; } = new();

        /// <summary>
        /// RefreshSim compares SimPinModel.Sim with the device's ActiveSim to decide whether this
        /// model shows the active SIM.
        /// </summary>
        public SimPinModel SimPinModel { get; } = new(1);

        public AsyncCommand SetKeywordAsyncCommand { get; }
        public AsyncCommand ChangeKeywordAsyncCommand { get; }
        public AsyncCommand RemoveKeywordAsyncCommand { get; }
        public AsyncCommand EnterPinAsyncCommand { get; }
        public AsyncCommand EnterPukAsyncCommand { get; }
        public AsyncCommand EnablePinAsyncCommand { get; }
        public AsyncCommand DisablePinAsyncCommand { get; }
        public AsyncCommand ChangePinAsyncCommand { get; }

        public CertificateFilesModel CertificateFilesModel { get; } = new();

        public AsyncCommand UploadCertificatesAsyncCommand { get; }
        public AsyncCommand DownloadCertificatesAsyncCommand { get; }
        public AsyncCommand DeleteCertificatesAsyncCommand { get; }

        /// <summary>
        /// Shows the device's keyword and SIM state as it is now.
        /// </summary>
        public override async void OnChangedInit()
        {
            // The models are reset before any query. The keyword status is then shown with
            // showOutcome false, so a successful read sets no success or refusal banner; only a
            // failed query shows an error.
            KeywordModel.Reset();
            SimPinModel.Reset();
            KeywordModel.KeywordSupported = _currentDevice.KeywordSupported;
            ShowKeyword(await _commandExecutor.GetKeywordStatus(CancellationToken.None), false);
            await RefreshSim(CancellationToken.None);
            // The save folder is taken from the settings on each init, before the list is loaded,
            // so a later download uses this value.
            CertificateFilesModel.DownloadedCertificateFilesSaveDir = SettingsVault.DownloadedCertificatesSaveDir;
            await RefreshCertificates(CancellationToken.None);
        }

        /// <summary>
        /// An entry counts as accepted when the model's IDataErrorInfo indexer returns null or
        /// empty text for it. Every named entry must pass, so ChangePin stays disabled until both
        /// of its fields pass.
        /// </summary>
        private bool SimPinAccepted(params string[] entries) => entries.All(entry => string.IsNullOrEmpty(SimPinModel[entry]));

        private async Task Keyword(Task<Result<KeywordInfo>> command) => ShowKeyword(await command, true);

        private void ShowKeyword(Result<KeywordInfo> result, bool showOutcome)
        {
            // The && binds tighter than ||. When the call itself fails, ShowError is true,
            // ShowSuccess is false and Message is the error. When it succeeds with ResultSuccess
            // false and showOutcome true, ShowError is true and Message is RefusedMessage. When it
            // succeeds and showOutcome is false, both flags are false and Message is null.
            KeywordModel.ShowError = result.IsFailure || showOutcome && !result.Value.ResultSuccess;
            KeywordModel.ShowSuccess = showOutcome && result.IsSuccess && result.Value.ResultSuccess;
            KeywordModel.Message = result.IsFailure ? result.Error
                : KeywordModel.ShowSuccess ? StaticLoc.SuccessfullySaved : KeywordModel.ShowError ? result.Value.RefusedMessage : null;
            // A failed call returns here, so the keyword flags and RetryLeft keep their previous
            // values.
            if (result.IsFailure)
            {
                return;
            }

            KeywordModel.IsSecured = result.Value.IsSecured;
            KeywordModel.IsAuthorized = result.Value.IsAuthorized;
            KeywordModel.IsLocked = result.Value.IsLocked;
            KeywordModel.RetryLeft = result.Value.RetryLeft;
        }

        private async Task SimPin(SimPinOperationCode operation, string currentPin, string newPin, CancellationToken token)
        {
            var result = await _commandExecutor.OnSimPinOperationAsyncCommand(operation, currentPin, newPin, token);
            // ShowError is always the opposite of ShowSuccess, so exactly one of them shows. A
            // device answer with Success false counts as an error, and its Result text becomes the
            // message.
            SimPinModel.ShowSuccess = result.IsSuccess && result.Value.Success;
            SimPinModel.ShowError = !SimPinModel.ShowSuccess;
            SimPinModel.Message = result.IsFailure ? result.Error : result.Value.Result;
            // The SIM state is reloaded after every attempt, whether it succeeded or failed, so
            // the PIN and PUK tries left reflect this attempt.
            await RefreshSim(token);
        }

        /// <summary>
        /// The SIM's state and tries left come with the device info.
        /// </summary>
        private async Task RefreshSim(CancellationToken token)
        {
            var info = await _commandExecutor.OnGetDeviceInfo(token);
            // If the device info can't be read, CurrentDevice and the model keep their earlier SIM
            // values.
            if (info.IsFailure)
            {
                return;
            }

            // The converted status is stored on the shared device first, and the model then copies
            // it from there.
            _currentDevice.Sim1Status = info.Value.Sim1Status.ToSimStatus();
            SimPinModel.SimStatus = _currentDevice.Sim1Status;
            SimPinModel.SimLockEnabled = info.Value.ActiveSimLockEnabled;
            SimPinModel.RetryPinLeft = info.Value.ActiveSimPinRetryLeft;
            SimPinModel.RetryPukLeft = info.Value.ActiveSimPukRetryLeft;
            SimPinModel.Active = info.Value.ActiveSim == SimPinModel.Sim;
        }

        /// <summary>
        /// Lists the certificate files the device holds; a device without them shows an empty list.
        /// </summary>
        private async Task RefreshCertificates(CancellationToken token)
        {
            var certificates = await _commandExecutor.ListExistingCertificateFiles(token);
            // A failed listing replaces the collection with an empty one. Each row gets its
            // position as an index, counted from 0 in the device's order. It shows the file name
            // alone and keeps the full path, which is what download and delete send back.
            CertificateFilesModel.CertificatesInDevice = new ObservableCollection<ExistingCertFileInDevice>(certificates.IsSuccess
                ? certificates.Value.Select((x, i) => new ExistingCertFileInDevice(i, x.Type.ToString(), Path.GetFileName(x.Path), x.Path, x.Type))
                : []);
        }

        private async Task OnUploadCertificates(CancellationToken token)
        {
            var dialog = new OpenFileDialog { Multiselect = true, Filter = "Certificate files (*.crt;*.pem;*.key)|*.crt;*.pem;*.key" };
            // When the dialog is cancelled or closed, ShowDialog returns false or null, and
            // nothing is uploaded.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            ShowOutcome(await _commandExecutor.UploadCertificateFilesToDevice(dialog.FileNames, token), StaticLoc.FileUploaded);
            // The list is reloaded even after a failed upload, so it shows whatever the device now
            // holds.
            await RefreshCertificates(token);
        }

        /// <summary>
        /// The checked files are saved in a folder of their own, named after the device and the time,
        /// under the download folder of the settings.
        /// </summary>
        private async Task OnDownloadCertificates(CancellationToken token)
        {
            var export = new CertificateFilesExport(_currentDevice.FmType, _currentDevice.Imei, CertificateFilesModel.DownloadedCertificateFilesSaveDir);
            // Unlike upload and delete, this does not reload the list afterwards.
            ShowOutcome(await _commandExecutor.DownloadCertificateFilesFromDevice(CheckedCertificates(), export.OutputDirectory, token), StaticLoc.FileDownloaded);
        }

        private async Task OnDeleteCertificates(CancellationToken token)
        {
            // The checked full paths are sent as is. With nothing checked, an empty list is
            // passed.
            ShowOutcome(await _commandExecutor.DeleteFilesFromDevice(CheckedCertificates(), token), StaticLoc.FileDeleted);
            await RefreshCertificates(token);
        }

        /// <summary>
        /// Rows are taken in their listed order. FullPath is used, not the displayed name.
        /// </summary>
        private List<string> CheckedCertificates() =>
            CertificateFilesModel.CertificatesInDevice.Where(x => x.IsChecked).Select(x => x.FullPath).ToList();

        /// <summary>
        /// A failure shows the result's error text in an error dialog. Otherwise the given success
        /// text is shown.
        /// </summary>
        private static void ShowOutcome(Result result, string success)
        {
            if (result.IsFailure)
            {
                DialogPublisher.ShowError(result.Error);
                return;
            }

            DialogPublisher.ShowSuccess(success);
        }
    }
}
