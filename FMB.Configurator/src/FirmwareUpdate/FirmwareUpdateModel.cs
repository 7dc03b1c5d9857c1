using WPF.Base;

namespace FMB.Configurator.FirmwareUpdate
{
    /// <summary>
    /// Bindable state for the firmware update view; every setter raises change notification through
    /// SetProperty.
    /// </summary>
    public class FirmwareUpdateModel : Model
    {
        private string _message;
        private string _waitMessage;
        private bool _isError;
        private bool _showPercentege;
        private bool _showWait;
        private bool _showTimer;
        private int _percentage;
        private string _portName;
        private string _timer;

        /// <summary>
        /// Update the message
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// Message to be shown when the firmware is uploading and the timer is counting down
        /// </summary>
        public string WaitMessage
        {
            get => _waitMessage;
            set => SetProperty(ref _waitMessage, value);
        }

        /// <summary>
        /// Update the error
        /// </summary>
        public bool IsError
        {
            get => _isError;
            set => SetProperty(ref _isError, value);
        }

        /// <summary>
        /// Show the percentages of the firmware update
        /// </summary>
        public bool ShowPercentege
        {
            // Name keeps this spelling; bindings that refer to it must use the same spelling.
            get => _showPercentege;
            set => SetProperty(ref _showPercentege, value);
        }

        /// <summary>
        /// Show wait if the device is downgrading the frimware
        /// </summary>
        public bool ShowWait
        {
            get => _showWait;
            set => SetProperty(ref _showWait, value);
        }

        /// <summary>
        /// Show the timer when the firmware is uploading
        /// </summary>
        public bool ShowTimer
        {
            get => _showTimer;
            set => SetProperty(ref _showTimer, value);
        }

        /// <summary>
        /// Firmware percentege of update
        /// </summary>
        public int Percentage
        {
            // No range is enforced, so the producer must keep it within what the view shows,
            // normally 0 to 100.
            get => _percentage;
            set => SetProperty(ref _percentage, value);
        }

        /// <summary>
        /// Update the port name
        /// </summary>
        public string PortName
        {
            get => _portName;
            set => SetProperty(ref _portName, value);
        }

        /// <summary>
        /// Update the timer
        /// </summary>
        public string Timer
        {
            // Held as ready-formatted text, not a number, so the view shows it unchanged.
            get => _timer;
            set => SetProperty(ref _timer, value);
        }
    }
}
