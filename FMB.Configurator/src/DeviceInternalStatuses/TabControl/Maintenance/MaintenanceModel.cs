/*
 * Holds the bindable state of the maintenance tab, and every setter goes through SetProperty so
 * the view follows changes. The status screen replaces Douts when the output ids change and
 * otherwise updates the existing items. SelectedSensor is computed from LlsSensors and
 * SelectedSensorIndex, so both of those setters also raise its change.
 */
using System.Collections.ObjectModel;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.WpfCore.Interfaces;
using FMB.WpfCore.InternalStatuses;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
    /// <summary>
    /// State of the maintenance tab: capture folders and whether their results can be opened, the
    /// digital outputs, and the fuel level sensor calibration table with its fitted coefficients.
    /// </summary>
    public class MaintenanceModel : ModelAbstract
    {
        private double _a0Coefficient;
        private double _a1Coefficient;
        private double _a2Coefficient;
        private double _a3Coefficient;
        private string _accCaptureDir;
        /// <summary>
        /// Starts as an empty collection, not null, so bindings and the status screen's id
        /// comparison work before the first poll.
        /// </summary>
        private ICollection<Dout> _douts = new ObservableCollection<Dout>();
        private string _dumpCaptureDir;
        /// <summary>
        /// Empty rather than null, so SelectedSensor and the sensor id comparison work before any
        /// sensors arrive.
        /// </summary>
        private ICollection<LlsSensor> _llsSensors = new List<LlsSensor>();
        private string _logCaptureDir;
        private int _selectedSensorIndex;
        private bool _showAccOpen;
        private bool _showDumpOpen;
        private bool _showLogOpen;

        public string LogCaptureDir
        {
            get => _logCaptureDir;
            set => SetProperty(ref _logCaptureDir, value);
        }

        public string DumpCaptureDir
        {
            get => _dumpCaptureDir;
            set => SetProperty(ref _dumpCaptureDir, value);
        }

        public string AccCaptureDir
        {
            get => _accCaptureDir;
            set => SetProperty(ref _accCaptureDir, value);
        }

        public bool ShowLogOpen
        {
            get => _showLogOpen;
            set => SetProperty(ref _showLogOpen, value);
        }

        public bool ShowDumpOpen
        {
            get => _showDumpOpen;
            set => SetProperty(ref _showDumpOpen, value);
        }

        public bool ShowAccOpen
        {
            get => _showAccOpen;
            set => SetProperty(ref _showAccOpen, value);
        }

        public ICollection<Dout> Douts
        {
            get => _douts;
            set => SetProperty(ref _douts, value);
        }

        /// <summary>
        /// The reference never changes because the property is getter-only, so bindings to the
        /// table stay valid while its rows are edited.
        /// </summary>
        public ObservableCollection<LlsMeasurement> LlsMeasurements { get; } = new();

        public ICollection<LlsSensor> LlsSensors
        {
            get => _llsSensors;
            // Replacing the list can change which sensor the current index points at, so
            // SelectedSensor is raised as well.
            set => SetProperty(ref _llsSensors, value, () => OnPropertyChanged(nameof(SelectedSensor)));
        }

        public int SelectedSensorIndex
        {
            get => _selectedSensorIndex;
            set => SetProperty(ref _selectedSensorIndex, value, () => OnPropertyChanged(nameof(SelectedSensor)));
        }

        /// <summary>
        /// The sensor at SelectedSensorIndex, or null when the index is outside the list.
        /// </summary>
        public LlsSensor SelectedSensor => LlsSensors?.ElementAtOrDefault(SelectedSensorIndex);

        /// <summary>
        /// Each coefficient is stored and raised on its own, and nothing in this model computes
        /// them.
        /// </summary>
        public double A0Coefficient
        {
            get => _a0Coefficient;
            set => SetProperty(ref _a0Coefficient, value);
        }

        public double A1Coefficient
        {
            get => _a1Coefficient;
            set => SetProperty(ref _a1Coefficient, value);
        }

        public double A2Coefficient
        {
            get => _a2Coefficient;
            set => SetProperty(ref _a2Coefficient, value);
        }

        public double A3Coefficient
        {
            get => _a3Coefficient;
            set => SetProperty(ref _a3Coefficient, value);
        }
    }
}
