/*
 * Holds the editable state of one tracked IO row: its IO and SMS event IDs, its name and units
 * labels, and the control objects for priority, CAN type and source, operand, high and low levels,
 * data mask, event-only, CAN ID, averaging, phone, text, time interval and custom options. Every
 * property except Multiplier stores into its backing field through the base Model's SetProperty.
 * The class has no logic that links one property to another; it only keeps values.
 */
using System.Windows;
using WPF.Base;

namespace FMB.WpfCore.Controls
{
    public class IoTrackItem : Model
    {
        private DoubleUpDownControl _averagingConstant;
        private TextBoxControl _canid;
        private StateSwitchControl _canSrc;
        private StateSwitchControl _canType;
        private List<StateSwitchControl> _customOptions;
        private BitMaskControl _dataMask;
        private bool _disabled;
        private StateSwitchControl _eventOnly;
        private DoubleUpDownControl _highLevel;
        private int _ioId;
        private DoubleUpDownControl _lowLevel;
        private LabelControl _name;
        private ComboBoxControl _operand;
        private ComboBoxControl _phone;
        private StateSwitchControl _priority;
        private int _smsEventId;
        private bool _statusAvaliable;
        private object _statusValue;
        private TextBoxControl _text;
        private DoubleUpDownControl _timeInterval;
        private LabelControl _units;
        private Visibility _visibility;

        /// <summary>
        /// Multiplier is a plain auto-property, so, unlike the other members, assigning it does not
        /// go through SetProperty.
        /// </summary>
        public double Multiplier { get; set; }

        public LabelControl Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// IoId and SmsEventId are plain numbers, and nothing here checks their range or
        /// uniqueness.
        /// </summary>
        public int IoId
        {
            get => _ioId;
            set => SetProperty(ref _ioId, value);
        }

        public LabelControl Units
        {
            get => _units;
            set => SetProperty(ref _units, value);
        }

        public int SmsEventId
        {
            get => _smsEventId;
            set => SetProperty(ref _smsEventId, value);
        }

        public bool StatusAvaliable
        {
            get => _statusAvaliable;
            set => SetProperty(ref _statusAvaliable, value);
        }

        /// <summary>
        /// StatusValue is typed as object, so any value can be stored and readers must cast it
        /// themselves.
        /// </summary>
        public object StatusValue
        {
            get => _statusValue;
            set => SetProperty(ref _statusValue, value);
        }

        public StateSwitchControl Priority
        {
            get => _priority;
            set => SetProperty(ref _priority, value);
        }

        public StateSwitchControl CanType
        {
            get => _canType;
            set => SetProperty(ref _canType, value);
        }

        public ComboBoxControl Operand
        {
            get => _operand;
            set => SetProperty(ref _operand, value);
        }

        public DoubleUpDownControl HighLevel
        {
            get => _highLevel;
            set => SetProperty(ref _highLevel, value);
        }

        public DoubleUpDownControl LowLevel
        {
            get => _lowLevel;
            set => SetProperty(ref _lowLevel, value);
        }

        public BitMaskControl DataMask
        {
            get => _dataMask;
            set => SetProperty(ref _dataMask, value);
        }

        public StateSwitchControl EventOnly
        {
            get => _eventOnly;
            set => SetProperty(ref _eventOnly, value);
        }

        public TextBoxControl CanId
        {
            get => _canid;
            set => SetProperty(ref _canid, value);
        }

        public DoubleUpDownControl AveragingConstant
        {
            get => _averagingConstant;
            set => SetProperty(ref _averagingConstant, value);
        }

        public ComboBoxControl Phone
        {
            get => _phone;
            set => SetProperty(ref _phone, value);
        }

        public TextBoxControl Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public StateSwitchControl CanSrc
        {
            get => _canSrc;
            set => SetProperty(ref _canSrc, value);
        }

        public DoubleUpDownControl TimeInterval
        {
            get => _timeInterval;
            set => SetProperty(ref _timeInterval, value);
        }

        /// <summary>
        /// Uses the WPF Visibility enumeration, which has Hidden and Collapsed as well as Visible;
        /// it is stored separately from Disabled.
        /// </summary>
        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }

        /// <summary>
        /// CustomOptions is a plain List, so only replacing the whole list passes through
        /// SetProperty; adding or removing entries raises no collection change.
        /// </summary>
        public List<StateSwitchControl> CustomOptions
        {
            get => _customOptions;
            set => SetProperty(ref _customOptions, value);
        }
    }
}
