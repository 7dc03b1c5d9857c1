/*
 * Holds the PIN-entry state for one SIM slot and validates its five PIN fields through
 * IDataErrorInfo. The indexer sends each PIN property name to GetErrorMessage, which runs a fixed
 * chain of checks and returns the first message that applies, or null. Besides the entered values,
 * validation reads the device-side state kept here: Active, RetryLeft and SimStatus. Reset clears
 * everything except Sim, so one instance can be reused for the same slot.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using UI.Core.Helpers;
using WPF.Base;

namespace FMB.Configurator.Security
{
    public class SimPinModel : Model, IDataErrorInfo
    {
        private int _sim;
        private bool _showError;
        private bool _showSuccess;
        private string _message;

        private SimStatus _simStatus;
        private string _enterPin;
        private string _enablePin;
        private string _disablePin;
        private string _changePin1;
        private string _changePin2;

        private int _retryLeft;
        private bool _active;
        private bool _simLockEnabled;

        /// <summary>
        /// Only Sim is set here, so until other state is filled in, RetryLeft is 0, Active is false
        /// and SimStatus is null.
        /// </summary>
        public SimPinModel(int sim)
        {
            Sim = sim;
        }

        public int Sim
        {
            get => _sim;
            set => SetProperty(ref _sim, value);
        }

        public bool ShowError
        {
            get => _showError;
            set => SetProperty(ref _showError, value);
        }

        public bool ShowSuccess
        {
            get => _showSuccess;
            set => SetProperty(ref _showSuccess, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public SimStatus SimStatus
        {
            get => _simStatus;
            set => SetProperty(ref _simStatus, value);
        }

        public string EnterPin
        {
            get => _enterPin;
            set => SetProperty(ref _enterPin, value);
        }

        public string EnablePin
        {
            get => _enablePin;
            set => SetProperty(ref _enablePin, value);
        }

        public string DisablePin
        {
            get => _disablePin;
            set => SetProperty(ref _disablePin, value);
        }

        public string ChangePin1
        {
            get => _changePin1;
            set => SetProperty(ref _changePin1, value);
        }

        public string ChangePin2
        {
            get => _changePin2;
            set => SetProperty(ref _changePin2, value);
        }

        public int RetryLeft
        {
            get => _retryLeft;
            set => SetProperty(ref _retryLeft, value);
        }

        public bool Active
        {
            get => _active;
            set => SetProperty(ref _active, value);
        }

        public bool SimLockEnabled
        {
            get => _simLockEnabled;
            set => SetProperty(ref _simLockEnabled, value);
        }

        public void Reset()
        {
            SimStatus = null;
            EnablePin = null;
            EnterPin = null;
            DisablePin = null;
            ChangePin1 = null;
            ChangePin2 = null;
            RetryLeft = 0;
            Active = false;
            ShowError = false;
            ShowSuccess = false;
            Message = null;
            SimLockEnabled = false;
        }

        /// <summary>
        /// Names other than the five PIN properties return null, so no other property ever shows an
        /// error; every listed lookup also overwrites Error.
        /// </summary>
        public string this[string columnName] => columnName switch
        {
            "EnterPin" => GetErrorMessage(columnName, EnterPin),
            "EnablePin" => GetErrorMessage(columnName, EnablePin),
            "DisablePin" => GetErrorMessage(columnName, DisablePin),
            "ChangePin1" => GetErrorMessage(columnName, ChangePin1),
            "ChangePin2" => GetErrorMessage(columnName, ChangePin2),
            _ => null,
        };

        /// <summary>
        /// Holds the message from whichever column was validated last, not a summary of all fields.
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// The checks run in a fixed order and the first one that fails decides the message, so
        /// reordering them changes which message the user sees.
        /// </summary>
        private string GetErrorMessage(string columnName, string columnValue)
        {
            // A blank field is never flagged, which keeps an untouched input box free of errors.
            if (string.IsNullOrEmpty(columnValue))
            {
                Error = null;
                return Error;
            }

            if (!Active)
            {
                Error = "SIM is not active";
                return Error;
            }

            // For example "12" stops here with "PIN too short" before the digit check runs.
            if (columnValue.Length < 4)
            {
                Error = "PIN too short";
                return Error;
            }

            // The pattern accepts exactly four ASCII digits, so "12a4" gives "Only numbers are
            // allowed".
            var regex = new Regex("^[0-9]{4}$");
            if (!regex.IsMatch(columnValue))
            {
                Error = "Only numbers are allowed";
                return Error;
            }

            // With RetryLeft at 1 or 0, even a well-formed PIN such as "1234" is blocked with this
            // message.
            if (RetryLeft < 2)
            {
                Error = "1 attempt left";
                return Error;
            }

            // EnterPin is exempt from this check; the other four fields also need SimStatus to be
            // Working, so DisablePin "1234" with any other status gives "SIM not ready".
            if (!string.Equals(columnName, nameof(EnterPin), System.StringComparison.Ordinal) && SimStatus != UI.Core.Helpers.SimStatus.Working)
            {
                Error = "SIM not ready";
                return Error;
            }

            return null;
        }
    }
}
