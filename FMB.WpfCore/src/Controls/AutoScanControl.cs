/*
 * Hosts the auto-search panel, and can offer a scan of CAN program numbers and write the chosen
 * one into the property store. At scan time it decides whether program-number scanning is offered,
 * from the device's configuration type and status protocol features. The scan command asks the
 * command executor for the list of program numbers, fills CanProgramNumbers and preselects the
 * first entry. The set command then stores the selected number in PropertyVault under a fixed
 * property id. The _busy flag is shared between the scan command's can-execute check and the scan
 * itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Functional;
using Configuration.Generator.Conventions;
using FMB.Core;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Localization;
using NLog;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls
{
    public class AutoScanControl : ControlBase, ILocalizable
    {
        /// <summary>
        /// Property id that OnSetProgramNumber passes to PropertyVault.Default.UpdateProperty.
        /// </summary>
        private const int LvCanProgramNumberId = 45002;

        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Takes a CommandExecutor in the constructor but keeps it only through its IInternalStatus
        /// interface.
        /// </summary>
        private readonly IInternalStatus _commandExecutor;
        private readonly CurrentDevice _currentDevice;

        private bool _busy;
        private ObservableCollection<ushort> _canProgramNumbers;
        private ushort _selectedProgramNumber;
        private string _text;

        public AutoScanControl(CommandExecutor commandExecutor, CurrentDevice currentDevice)
        {
            _currentDevice = currentDevice;

            // Scanning can start only while _busy is false. Setting a number is allowed only when
            // a nonzero number is selected, so an empty scan result (selection 0) keeps the set
            // command unavailable.
            ScanProgramNumberCommand = new WPF.Base.AsyncCommand(OnScanProgramNumber, () => !_busy);
            SetProgramNumberCommand = new WPF.Base.AsyncCommand<ushort>(OnSetProgramNumber, () => SelectedProgramNumber != 0);

            _commandExecutor = commandExecutor;
        }

        public override ControlType ControlType => ControlType.AutoSearch;

        public override bool AllowIoScan => true;

        public bool ProgramNumberScanEnabled { get; set; }

        public bool Busy
        {
            get => _busy;
            set => SetProperty(ref _busy, value);
        }

        public ObservableCollection<ushort> CanProgramNumbers
        {
            get => _canProgramNumbers;
            set => SetProperty(ref _canProgramNumbers, value);
        }

        public ushort SelectedProgramNumber 
        { 
            get => _selectedProgramNumber;
            set => SetProperty(ref _selectedProgramNumber, value);
        }

        public WPF.Base.AsyncCommand ScanProgramNumberCommand { get; }
        public WPF.Base.AsyncCommand<ushort> SetProgramNumberCommand { get; }

        public override async Task CustomControlScan(CancellationToken cancellationToken)
        {
            // Both conditions must hold. An Fmb configuration whose status protocol lacks
            // SupportFmt120ExtendedData gives false.
            ProgramNumberScanEnabled = _currentDevice.ConfigurationType == ConfigurationType.Fmb &&
                                       _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.SupportFmt120ExtendedData);
        }

        private Task<Configurator.Shared.Functional.Result> OnSetProgramNumber(ushort programNumber, CancellationToken cancellationToken)
        {
            PropertyVault.Default.UpdateProperty(LvCanProgramNumberId, programNumber);

            return Task.FromResult(Configurator.Shared.Functional.Result.Ok());
        }

        private async Task OnScanProgramNumber(CancellationToken cancellationToken)
        {
            // The flag is cleared in finally, so a failed or throwing request does not leave it
            // set.
            _busy = true;
            try
            {
                Result<System.Collections.Generic.List<ushort>> canProgramNumbers = await _commandExecutor.OnGetLvCanProgramNumbers(cancellationToken);
                // On failure, the error is logged and shown in a dialog, and the previous list and
                // selection stay as they were.
                if (canProgramNumbers.IsFailure)
                {
                    Log.Error($"Failed to get CAN bus program numbers. Reason: {canProgramNumbers.Error}");
                    DialogPublisher.ShowError(StaticLoc.GetCanNumbersFail, canProgramNumbers.Error);
                    return;
                }

                CanProgramNumbers = new ObservableCollection<ushort>(canProgramNumbers.Value);
                // FirstOrDefault yields 0 for an empty list. For a result of [3, 7], 3 is
                // selected.
                SelectedProgramNumber = CanProgramNumbers.FirstOrDefault();
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>
        /// Resolved through ResourceLocator, which supplies the constructor's executor and device.
        /// </summary>
        public static AutoScanControl Create()
        {
            return ResourceLocator.GetInstance<AutoScanControl>();
        }

        /// <summary>
        /// These ILocalizable members carry no key, id or parameters here; only Text holds a value.
        /// </summary>
        public string PropertyId => "";
        public string LocalizationKey => "";

        public object[] Params => null;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }
    }
}
