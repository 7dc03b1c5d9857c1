// Stand-in for an FMB GPS tracker (no device is attached here). It is the device end of the
// program's link: it keeps its own state and computes every reply from it.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Configurator.Shared.Functional;
using SerialPortWrapper;

namespace FmbDevice;

/// <summary>
/// A tracker on one port. Text commands end in a carriage return; binary frames start with the
/// protocol id "FMBX". Replies wait in an output buffer until the program reads them.
/// </summary>
public partial class FmbTracker : ILink
{
    private readonly List<byte> _output = new();
    private readonly SemaphoreSlim _outputChanged = new(0);
    private bool _open;
    private bool _logging;
    private int _logLines;

    public FmbTracker(string portName)
    {
        PortName = portName;
        StoredParameters = new Dictionary<int, string>(DefaultParameters);
        Parameters = new Dictionary<int, string>(StoredParameters);
    }

    private string PortName { get; }

    private string FirmwareVersion { get; } = "03.28.07";
    private string ConfigurationVersion { get; } = "03.28.07";
    private string HardwareVersion { get; } = "FMB920";
    public string Imei { get; set; } = "352093081234567";
    public int SpecId { get; set; } = 1;

    /// <summary>
    /// Factory configuration, restored by ":cfg_default": every parameter of the shipped FMB920
    /// description at its default.
    /// </summary>
    public Dictionary<int, string> DefaultParameters { get; } = FactoryConfiguration();

    /// <summary>
    /// The configuration the device runs with: changed by ":cfg_setparam", read by ":cfg_getcfg".
    /// </summary>
    public Dictionary<int, string> Parameters { get; private set; }

    /// <summary>
    /// The configuration kept over a restart, written by ":cfg_save".
    /// </summary>
    public Dictionary<int, string> StoredParameters { get; private set; }

    public bool InConfigurationMode { get; private set; }

    public int Reboots { get; private set; }

    /// <summary>
    /// Whether the device sends its log (".log:1"); a reboot switches it off.
    /// </summary>
    public bool Logging => _logging;

    public Task<Result> Connect(string portName, CancellationToken cancellationToken)
    {
        _open = portName == PortName;
        return Task.FromResult(_open ? Result.Ok() : Result.Fail($"Nothing answers on {portName}"));
    }

    public Task<Result> Disconnect(CancellationToken cancellationToken)
    {
        _open = false;
        InConfigurationMode = false;
        return Task.FromResult(Result.Ok());
    }

    public Task<Result> WriteAsync(ICommand command, CancellationToken cancellationToken)
    {
        if (!_open)
        {
            return Task.FromResult(Result.Fail("The port is closed"));
        }

        var bytes = command.Bytes;
        if (bytes.Length >= 4 && Encoding.ASCII.GetString(bytes, 0, 4) == "FMBX")
        {
            AnswerFrame(bytes);
        }
        else
        {
            Answer(Encoding.ASCII.GetString(bytes).TrimEnd('\r', '\n'));
        }

        return Task.FromResult(Result.Ok());
    }

    public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken)
    {
        await WaitFor(() => _output.Count > 0, cancellationToken).ConfigureAwait(false);
        return Take(_output.Count);
    }

    public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, byte[] terminators)
    {
        await WaitFor(() => _output.Any(terminators.Contains), cancellationToken).ConfigureAwait(false);
        return Take(_output.FindIndex(b => terminators.Contains(b)) + 1);
    }

    public async Task<Maybe<Response>> ReadAsync(CancellationToken cancellationToken, int count)
    {
        await WaitFor(() => _output.Count >= count, cancellationToken).ConfigureAwait(false);
        return Take(count);
    }

    private void Send(string text) => Send(Encoding.ASCII.GetBytes(text));

    private void Send(byte[] bytes)
    {
        lock (_output)
        {
            _output.AddRange(bytes);
        }

        _outputChanged.Release();
    }

    /// <summary>
    /// Waits until the device has sent enough; while its log is on, a waiting read gets the next
    /// log line.
    /// </summary>
    private async Task WaitFor(Func<bool> enough, CancellationToken cancellationToken)
    {
        while (true)
        {
            lock (_output)
            {
                if (enough())
                {
                    return;
                }
            }

            if (_logging)
            {
                await Task.Delay(50, cancellationToken).ConfigureAwait(false);
                Send($"[LOG] line {++_logLines}, configuration mode {(InConfigurationMode ? "on" : "off")}\r");
                continue;
            }

            await _outputChanged.WaitAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    private Response Take(int count)
    {
        lock (_output)
        {
            var bytes = _output.GetRange(0, count).ToArray();
            _output.RemoveRange(0, count);
            return new Response(bytes);
        }
    }

    private void Answer(string command)
    {
        var (name, argument) = Split(command);
        switch (name)
        {
            case ":cfg_connect":
                InConfigurationMode = true;
                Send("<CFG_CONNECT>\r");
                break;
            case ":cfg_disconnect":
                InConfigurationMode = false;
                _authorized = false;
                Send("<CFG_DISCONNECTED>\r");
                break;
            case ":cfg_info":
                Send(string.Concat(Info().Select(x => $"cfg_info:{x.Key}:{x.Value}\r")));
                break;
            case ":cfg_getcfg" when ConfigurationOpen:
                Send($"<CFG_START>\r{string.Concat(Parameters.Select(x => $"{x.Key}:{x.Value}\r"))}<CFG_END>:{Parameters.Count}\r");
                break;
            case ":cfg_setparam":
                Send($"<CFG_SETPARAM>:{(ConfigurationOpen ? SetParameters(argument) : 0)}\r");
                break;
            case ":cfg_save":
                if (ConfigurationOpen)
                {
                    StoredParameters = new Dictionary<int, string>(Parameters);
                }

                Send($"<CFG_SAVE>:{(ConfigurationOpen ? 1 : 0)}\r");
                break;
            case ":cfg_default" when ConfigurationOpen:
                Parameters = new Dictionary<int, string>(DefaultParameters);
                Send("<DEFAULT_CFG_END>\r");
                break;
            case ".reset":
                Reboot();
                break;
            case ".log":
                _logging = argument == "1";
                break;
            case ":cfg_btcmd":
                AnswerBluetooth(argument);
                break;
            default:
                AnswerSecurity(name, argument);
                break;
        }
    }

    private static (string Name, string Argument) Split(string command)
    {
        var index = command.IndexOf(':', 1);
        return index < 0 ? (command, string.Empty) : (command[..index], command[(index + 1)..]);
    }

    /// <summary>
    /// Applies "id:value;id:value" and counts the parameters that were set.
    /// </summary>
    private int SetParameters(string argument)
    {
        var count = 0;
        foreach (var item in argument.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var separator = item.IndexOf(':');
            if (separator > 0 && int.TryParse(item[..separator], NumberStyles.Integer, CultureInfo.InvariantCulture, out var id))
            {
                Parameters[id] = item[(separator + 1)..];
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Rebooting forgets everything that was not saved and leaves configuration mode; a SIM whose
    /// PIN request is on asks for its PIN again.
    /// </summary>
    private void Reboot()
    {
        Reboots++;
        _startedAt = DateTime.UtcNow;
        Parameters = new Dictionary<int, string>(StoredParameters);
        InConfigurationMode = false;
        _authorized = false;
        SimEntered = false;
        _logging = false;
    }

    /// <summary>
    /// The Brand assembly's FMB920 description: each element with a ParameterId and a Default (rules
    /// and slider thumbs name parameters without one), and each item of a ListConfiguration at the
    /// list's default.
    /// </summary>
    private static Dictionary<int, string> FactoryConfiguration()
    {
        var brand = Assembly.Load("Brand");
        using var stream = brand.GetManifestResourceStream(brand.GetManifestResourceNames().Single(x => x.Contains("FMB920")))!;
        var description = XElement.Load(stream);
        var parameters = description.Descendants()
            .Where(x => x.Attribute("ParameterId") != null && x.Attribute("Default") != null)
            .Select(x => ((int)x.Attribute("ParameterId")!, (string)x.Attribute("Default")!));
        var lists = description.Descendants("ListConfiguration").SelectMany(x => Enumerable
            .Range((int)x.Attribute("StartId")!, (int)x.Attribute("NumberOfItems")!)
            .Select(id => (id, (string?)x.Attribute("Default") ?? "")));
        return parameters.Concat(lists).ToDictionary(x => x.Item1, x => x.Item2);
    }

    private IEnumerable<KeyValuePair<int, string>> Info() => new Dictionary<int, string>
    {
        { 0, FirmwareVersion },
        { 1, ConfigurationVersion },
        { 2, HardwareVersion },
        { 3, Imei },
        { 4, "1" },
        { 5, SimStatusText },
        { 6, "ABSENT" },
        { 7, _pinRetries.ToString(CultureInfo.InvariantCulture) },
        { 8, Authorized ? "1" : "0" },
        { 9, Flag(PinEnabled) },
        { 10, "0" },
        { 11, SpecId.ToString(CultureInfo.InvariantCulture) },
        { 17, _pukRetries.ToString(CultureInfo.InvariantCulture) }
    };
}
