/*
 * Holds the state of one SIM's PIN/PUK form and validates its six code inputs through
 * IDataErrorInfo. The retry setters keep RetryLeft on the PIN count until that reaches zero, then
 * on the PUK count. Validation checks, in order, emptiness, whether the SIM is active, exact digit
 * length, the PUK-needed state, the remaining-attempt floor and SIM readiness, storing each
 * message in Error. Reset returns every field to its empty state.
 */
using WPF.Base;
using System.ComponentModel;
using System.Text.RegularExpressions;

using ResourcesLibrary;

using FMB.Core.Helpers;

namespace FMB.WpfCore.InternalStatuses;

public class SimPinModel(int sim) : Model, IDataErrorInfo
{
    /// <summary>
    /// Validation refuses a code when its remaining attempts equal these values: zero PIN tries, or
    /// three PUK tries.
    /// </summary>
    public const int MinPinLeftToDenyOperation = 0;
    public const int MinPukLeftToDenyOperation = 3;

    public const int PinLength = 4;

    public const int PukLength = 8;

    private bool _active;
    private string? _changePin1;
    private string? _changePin2;
    private string? _disablePin;
    private string? _enablePin;
    private string? _enterPin;
    private string? _enterPuk;
    private string? _message;

    private int _retryLeft;
    private int _retryPinLeft;
    private int _retryPukLeft;

    private bool _showError;
    private bool _showSuccess;
    private int _sim = sim;
    private bool _simLockEnabled;

    private SimStatus? _simStatus;

    /// <summary>
    /// Holds the message from the most recent validation that set it.
    /// </summary>
    public string Error { get; private set; } = string.Empty;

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

    public string? Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public SimStatus? SimStatus
    {
        get => _simStatus;
        set => SetProperty(ref _simStatus, value);
    }

    public string? EnterPin
    {
        get => _enterPin;
        set => SetProperty(ref _enterPin, value);
    }

    public string? EnterPuk
    {
        get => _enterPuk;
        set => SetProperty(ref _enterPuk, value);
    }

    public string? EnablePin
    {
        get => _enablePin;
        set => SetProperty(ref _enablePin, value);
    }

    public string? DisablePin
    {
        get => _disablePin;
        set => SetProperty(ref _disablePin, value);
    }

    public string? ChangePin1
    {
        get => _changePin1;
        set => SetProperty(ref _changePin1, value);
    }

    public string? ChangePin2
    {
        get => _changePin2;
        set => SetProperty(ref _changePin2, value);
    }

    public int RetryLeft
    {
        get => _retryLeft;
        set => SetProperty(ref _retryLeft, value);
    }

    public int RetryPinLeft
    {
        get => _retryPinLeft;
        set
        {
            SetProperty(ref _retryPinLeft, value);

            // Example: PIN 0 and PUK 10 gives RetryLeft 10; PIN 2 gives 2 whatever the PUK count.
            RetryLeft = value == 0 ? RetryPukLeft : value;
        }
    }

    public int RetryPukLeft
    {
        get => _retryPukLeft;
        set
        {
            SetProperty(ref _retryPukLeft, value);

            RetryLeft = RetryPinLeft == 0 ? value : RetryPinLeft;
        }
    }

    public bool Active
    {
        get => _active;
        set => SetProperty(ref _active, value);
    }

    public bool SimLockEnabled
    {
        get => _simLockEnabled;
        set
        {
            SetProperty(ref _simLockEnabled, value);

            // Recomputes RetryLeft with the same PIN-then-PUK rule as the retry setters.
            RetryLeft = RetryPinLeft == 0 ? RetryPukLeft : RetryPinLeft;
        }
    }

    /// <summary>
    /// Only the six code inputs are validated; any other property reports no error.
    /// </summary>
    public string? this[string columnName] => columnName switch
    {
        nameof(EnterPin) => GetErrorMessage(columnName, EnterPin),
        nameof(EnterPuk) => GetErrorMessage(columnName, EnterPuk),
        nameof(EnablePin) => GetErrorMessage(columnName, EnablePin),
        nameof(DisablePin) => GetErrorMessage(columnName, DisablePin),
        nameof(ChangePin1) => GetErrorMessage(columnName, ChangePin1),
        nameof(ChangePin2) => GetErrorMessage(columnName, ChangePin2),

        _ => string.Empty
    };

    public void Reset()
    {
        SimStatus = null;
        EnablePin = null;
        EnterPin = null;
        EnterPuk = null;
        DisablePin = null;
        ChangePin1 = null;
        ChangePin2 = null;
        RetryPinLeft = 0;
        RetryPukLeft = 0;
        RetryLeft = 0;
        Active = false;
        ShowError = false;
        ShowSuccess = false;
        Message = null;
        SimLockEnabled = false;
    }

    private string? GetErrorMessage(string columnName, string? columnValue)
    {
        // An empty field is never an error, so untouched inputs show no message.
        if (string.IsNullOrEmpty(columnValue))
        {
            return Error = string.Empty;
        }

        if (!Active)
        {
            return Error = "SIM is not active";
        }

        // Only EnterPuk contains Puk, so it alone is checked as an eight-digit PUK; the other five
        // are four-digit PINs.
        var puk = columnName.Contains("Puk");
        var length = puk ? PukLength : PinLength;
        var type = puk ? "PUK" : "PIN";

        // Short input gets a localized message, or a fallback such as PIN too short; input that is
        // too long fails the regex below.
        if (columnValue.Length < length)
        {
            var pukErrorMessage = StaticLoc.ResourceManager.GetString($"Current{type} (Tooltip)") ?? $"{type} too short";
            return Error = pukErrorMessage;
        }

        // For a PIN this is ^[0-9]{4}$, matching exactly four digits.
        var regex = new Regex($"^[0-9]{{{length}}}$");

        if (!regex.IsMatch(columnValue))
        {
            return Error = "Only numbers are allowed";
        }

        // While the PUK is needed, PIN fields pass without further checks and Error keeps its
        // previous value.
        if (SimStatus is Core.Helpers.SimStatus.PukNeed && !puk)
        {
            return string.Empty;
        }

        var retryLeft = puk ? RetryPukLeft : RetryPinLeft;
        var minLeft = puk ? MinPukLeftToDenyOperation : MinPinLeftToDenyOperation;

        // Only equality blocks: a PUK with 3 tries left gives 3 attempt left, but with 2 left it
        // passes this check.
        if (retryLeft == minLeft)
        {
            return Error = $"{minLeft} attempt left";
        }

        // Entry fields pass here in any SIM state; enable, disable and change fields also need the
        // Working status, otherwise they get SIM not ready.
        if (columnName is nameof(EnterPin) or nameof(EnterPuk) || SimStatus is Core.Helpers.SimStatus.Working)
        {
            return Error = string.Empty;
        }

        return Error = "SIM not ready";
    }
}
