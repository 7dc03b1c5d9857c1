// Stand-in for an FMB GPS tracker: its keyword (configuration password) and SIM PIN state.
using System.Globalization;
using FMB.Core.Conventions;

namespace FmbDevice;

public partial class FmbTracker
{
    private const int KeywordRetries = 3;
    private const int PinRetries = 3;
    private const int PukRetries = 10;
    private string _keyword;
    private bool _authorized;
    private int _keywordRetries = KeywordRetries;
    private string _unlockCode;
    private int _pinRetries = PinRetries;
    private int _pukRetries = PukRetries;

    /// <summary>
    /// SIM 1's PIN, asked for at start when PinEnabled is set.
    /// </summary>
    private string Pin { get; set; } = "1234";

    private string Puk { get; } = "12345678";

    public bool PinEnabled { get; set; }

    private bool Secured => _keyword != null;

    private bool Authorized => !Secured || _authorized;

    private bool Locked => Secured && _keywordRetries == 0;

    /// <summary>
    /// Whether SIM 1 waits for its PIN (or, after too many wrong PINs, its PUK).
    /// </summary>
    private bool SimEntered { get; set; }

    private bool ConfigurationOpen => InConfigurationMode && Authorized;

    private string SimStatusText => !PinEnabled || SimEntered ? "WORKING" : _pinRetries == 0 ? "NEED PUK" : "NEED PIN";

    private void AnswerSecurity(string name, string argument)
    {
        var arguments = argument.Split(',');
        switch (name)
        {
            case ":sec_status":
                SendKeywordStatus(true);
                break;
            case ":sec_login":
                SendKeywordStatus(Login(argument));
                break;
            case ":sec_setkey":
                var set = !Secured && arguments.Length == 2 && arguments[0] == arguments[1] && arguments[0].Length > 0;
                if (set)
                {
                    _keyword = arguments[0];
                    _authorized = true;
                }

                SendKeywordStatus(set);
                break;
            case ":sec_changekey":
                var changed = Secured && !Locked && arguments.Length == 2 && arguments[1] == _keyword && arguments[0].Length > 0;
                if (changed)
                {
                    _keyword = arguments[0];
                }

                SendKeywordStatus(changed);
                break;
            case ":sec_removekey":
                var removed = Secured && _authorized;
                if (removed)
                {
                    _keyword = null;
                }

                SendKeywordStatus(removed);
                break;
            case ":sec_getunlock":
                _unlockCode ??= Imei[^8..];
                Send($"{_unlockCode}\r");
                break;
            case ":sec_unlock":
                var unlocked = Locked && argument == _unlockCode;
                if (unlocked)
                {
                    _keywordRetries = KeywordRetries;
                    _unlockCode = null;
                }

                SendKeywordStatus(unlocked);
                break;
            case ":cfg_pin_op":
                AnswerPinOperation(arguments);
                break;
        }
    }

    /// <summary>
    /// A wrong keyword costs a try; with no tries left the device is locked until unlocked.
    /// </summary>
    private bool Login(string keyword)
    {
        if (!Secured || Locked)
        {
            return false;
        }

        _authorized = keyword == _keyword;
        _keywordRetries = _authorized ? KeywordRetries : _keywordRetries - 1;
        return _authorized;
    }

    private void SendKeywordStatus(bool result) =>
        Send($"<SECSTAT>{Flag(result)},{Flag(Secured)},{Flag(_authorized && Secured)},{Flag(Locked)},{_keywordRetries}\r");

    private static string Flag(bool value) => value ? "1" : "0";

    /// <summary>
    /// ":cfg_pin_op:operation,current,new". Result 0 is success, 3 an operation the SIM refused.
    /// </summary>
    private void AnswerPinOperation(string[] arguments)
    {
        const string success = "0", badArguments = "1", operationError = "3";
        if (arguments.Length != 3 || !int.TryParse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var operation))
        {
            Send($"<SIMPIN_OP_RESULT>:{arguments[0]},{badArguments}\r");
            return;
        }

        var result = (SimPinOperationCode)operation switch
        {
            SimPinOperationCode.EnterPin => EnterPin(arguments[1]),
            SimPinOperationCode.EnterPuk => EnterPuk(arguments[1], arguments[2]),
            SimPinOperationCode.EnablePin => SetPinEnabled(true, arguments[1]),
            SimPinOperationCode.DisablePin => SetPinEnabled(false, arguments[1]),
            SimPinOperationCode.ChangePin => ChangePin(arguments[1], arguments[2]),
            _ => false
        };
        Send($"<SIMPIN_OP_RESULT>:{operation},{(result ? success : operationError)}\r");
    }

    private bool EnterPin(string pin)
    {
        if (!PinEnabled || SimEntered || _pinRetries == 0)
        {
            return false;
        }

        SimEntered = pin == Pin;
        _pinRetries = SimEntered ? PinRetries : _pinRetries - 1;
        return SimEntered;
    }

    private bool EnterPuk(string puk, string newPin)
    {
        if (_pinRetries != 0 || _pukRetries == 0)
        {
            return false;
        }

        if (puk != Puk)
        {
            _pukRetries--;
            return false;
        }

        Pin = newPin;
        _pinRetries = PinRetries;
        _pukRetries = PukRetries;
        SimEntered = true;
        return true;
    }

    private bool ChangePin(string pin, string newPin)
    {
        if (!PinEnabled || !SimEntered || pin != Pin)
        {
            return false;
        }

        Pin = newPin;
        return true;
    }

    private bool SetPinEnabled(bool enabled, string pin)
    {
        if (PinEnabled && !SimEntered || pin != Pin)
        {
            return false;
        }

        PinEnabled = enabled;
        SimEntered = true;
        return true;
    }
}
