using System.Collections.Generic;
using System.Collections.ObjectModel;
using FMB.WpfCore.Interfaces;

namespace FMB.WpfCore.Controls.Models
{
    /// <summary>
    /// IoModel is a view model for one I/O item: a group of Show* flags, a collection of
    /// IoTrackItem entries and a set of CAN program number fields. The flags, CanProgramNumbers,
    /// ProgramNumberScanEnabled and SelectedProgramNumber are stored through the base SetProperty.
    /// IoTrackItems, LocalizationKey and WikiUrl are plain auto-properties. The model only stores
    /// and exposes these values and contains no logic acting on them. Name is worked out fresh from
    /// LocalizationKey on every read.
    /// </summary>
    public class IoModel : ConfigurableModelAbstract
    {
        /// <summary>
        /// Held by reference, so changes made to the list in place do not pass through the
        /// CanProgramNumbers setter.
        /// </summary>
        private List<ushort> _canProgramNumbers;
        private bool _programNumberScanEnabled;
        private ushort _selectedProgramNumber;

        private bool _showAvaragingConstant;
        private bool _showCanId;
        private bool _showCanSrc;
        private bool _showCanType;
        private bool _showCustomOptions;
        private bool _showDataMask;
        private bool _showEvent;
        private bool _showLevels;
        private bool _showOperand;
        private bool _showPhone;
        private bool _showProproty;
        private bool _showSmsText;
        private bool _showTimeInterval;
        private bool _showUnits;

        private bool _showValues;

        public IoModel()
        {
            // The collection starts empty so bindings have a non-null collection from
            // construction. The public setter can replace it, and a replacement does not go
            // through SetProperty.
            IoTrackItems = new ObservableCollection<IoTrackItem>();
        }

        /// <summary>
        /// Translated on each read. Because it has no setter of its own, setting LocalizationKey
        /// raises no change notice for Name.
        /// </summary>
        public string Name => ResourcesLibrary.Translator.Translate(LocalizationKey);

        #region TrackList Properties

        public bool ShowUnits
        {
            get => _showUnits;
            set => SetProperty(ref _showUnits, value);
        }

        public bool ShowValues
        {
            get => _showValues;
            set => SetProperty(ref _showValues, value);
        }

        /// <summary>
        /// ShowPriority is backed by the field _showProproty.
        /// </summary>
        public bool ShowPriority
        {
            get => _showProproty;
            set => SetProperty(ref _showProproty, value);
        }

        public bool ShowLevels
        {
            get => _showLevels;
            set => SetProperty(ref _showLevels, value);
        }

        public bool ShowEvent
        {
            get => _showEvent;
            set => SetProperty(ref _showEvent, value);
        }

        public bool ShowOperand
        {
            get => _showOperand;
            set => SetProperty(ref _showOperand, value);
        }

        public bool ShowAvaragingConstant
        {
            get => _showAvaragingConstant;
            set => SetProperty(ref _showAvaragingConstant, value);
        }

        public bool ShowPhone
        {
            get => _showPhone;
            set => SetProperty(ref _showPhone, value);
        }

        public bool ShowSmsText
        {
            get => _showSmsText;
            set => SetProperty(ref _showSmsText, value);
        }

        public bool ShowCanType
        {
            get => _showCanType;
            set => SetProperty(ref _showCanType, value);
        }

        public bool ShowDataMask
        {
            get => _showDataMask;
            set => SetProperty(ref _showDataMask, value);
        }

        public bool ShowCanId
        {
            get => _showCanId;
            set => SetProperty(ref _showCanId, value);
        }

        public bool ShowCanSrc
        {
            get => _showCanSrc;
            set => SetProperty(ref _showCanSrc, value);
        }

        public ObservableCollection<IoTrackItem> IoTrackItems { get; set; }
        #endregion

        public List<ushort> CanProgramNumbers
        {
            get => _canProgramNumbers;
            set => SetProperty(ref _canProgramNumbers, value);
        }

        public bool ProgramNumberScanEnabled
        {
            get => _programNumberScanEnabled;
            set => SetProperty(ref _programNumberScanEnabled, value);
        }

        public bool ShowTimeInterval
        {
            get => _showTimeInterval;
            set => SetProperty(ref _showTimeInterval, value);
        }

        public bool ShowCustomOptions
        {
            get => _showCustomOptions;
            set => SetProperty(ref _showCustomOptions, value);
        }

        /// <summary>
        /// Selected entry among the CAN program numbers. Nothing here checks that it is present in
        /// CanProgramNumbers.
        /// </summary>
        public ushort SelectedProgramNumber
        {
            get => _selectedProgramNumber;
            set => SetProperty(ref _selectedProgramNumber, value);
        }

        /// <summary>
        /// Translation key used by Name. Setting it does not raise a change notice.
        /// </summary>
        public string LocalizationKey { get; set; }

        public string WikiUrl { get; set; }
    }
}
