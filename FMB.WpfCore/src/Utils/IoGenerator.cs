using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core;
using FMB.Core.Communication.Responses.AdvancedResponses;
using FMB.WpfCore.Controls;
using FMB.WpfCore.Controls.Dependencies;
using FMB.WpfCore.Controls.Models;
using NLog;
using SerialPortWrapper;

namespace FMB.WpfCore.Utils;

/// <summary>
/// Builds the rows of an I/O table, one IoTrackItem per configured I/O item, and shows the device's
/// live I/O values on them while a scan runs. Each instance has its own Model.
/// </summary>
public class IoGenerator
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    private static readonly TimeSpan ScanCycleTimeSpan = TimeSpan.FromSeconds(1);

    private readonly CommandExecutor _commandExecutor = ResourceLocator.GetInstance<CommandExecutor>();

    private readonly IVisibilityDependence _visibilityDependence = ResourceLocator.GetInstance<IVisibilityDependence>();

    private readonly IoEventsContainer _ioEventsContainer = ResourceLocator.GetInstance<IoEventsContainer>();

    public IoModel Model { get; } = new();

    /// <summary>
    /// Adds a row for every item of the configuration, named by its translated name and wired to
    /// its enable and visibility rules, with an editor per setting the item describes (the
    /// factories put their parameters into PropertyVault.Default); a column is shown once a row
    /// has its editor. Priority and event only are switches whose clicks go to the
    /// IoEventsContainer handler. showValues turns on the live value column; clearItems drops the
    /// rows and columns of earlier calls first, while false adds to them (CustomIoControl gathers
    /// the matching items of several configurations into one table).
    /// </summary>
    public void CreateControls(IoConfiguration ioConfiguration, bool showValues, bool clearItems)
    {
        if (clearItems)
        {
            Model.IoTrackItems.Clear();
            Model.ShowUnits = Model.ShowPriority = Model.ShowLevels = Model.ShowEvent = Model.ShowOperand =
                Model.ShowAvaragingConstant = Model.ShowPhone = Model.ShowSmsText = false;
        }

        Model.ShowValues = showValues;
        var onItemMouseUp = _ioEventsContainer.OnItemMouseUpPredicate;

        foreach (var ioItem in ioConfiguration.IoItems)
        {
            var trackItem = new IoTrackItem
            {
                IoId = ioItem.IoId,
                Name = LabelControl.Create(ioItem.IoId, ioItem.Name),
                Units = string.IsNullOrEmpty(ioItem.Units) ? null : LabelControl.Create(ioItem.IoId, ioItem.Units),
                Priority = CreateSetting(ioItem.Priority, x => StateSwitchControl.CreateIo(x, onItemMouseUp)),
                LowLevel = CreateSetting(ioItem.LowLevel, x => DoubleUpDownControl.Create(x, "")),
                HighLevel = CreateSetting(ioItem.HighLevel, x => DoubleUpDownControl.Create(x, "")),
                EventOnly = CreateSetting(ioItem.EventOnly, x => StateSwitchControl.CreateIo(x, onItemMouseUp)),
                Operand = CreateSetting(ioItem.Operand, x => ComboBoxControl.Create(x)),
                AveragingConstant = CreateSetting(ioItem.AveragingConstant, x => DoubleUpDownControl.Create(x, "")),
                Phone = CreateSetting(ioItem.Phone, x => ComboBoxControl.Create(x)),
                Text = CreateSetting(ioItem.Text, TextBoxControl.Create),
                Visibility = Visibility.Visible
            };

            _visibilityDependence.OnIoElement(ioItem, trackItem);
            ShowColumns(trackItem);
            Model.IoTrackItems.Add(trackItem);
        }
    }

    /// <summary>
    /// Reads the device's I/O values once per scan cycle and puts each on the row with the same
    /// I/O id, until the token is cancelled. A row the reply does not cover shows no value. A failed
    /// read is logged and retried on the next cycle.
    /// </summary>
    public async Task InfiniteScan(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            var result = await _commandExecutor.OnGetIoStatus(cancellationToken);

            if (result.IsSuccess)
            {
                ShowValues(result.Value);
            }
            else
            {
                Log.Warn("Failed to get device I/O status. Reason: " + result.Error + ".");
            }

            try
            {
                await Task.Delay(ScanCycleTimeSpan, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The reply keys are the uint I/O ids and the values StatusData.
    /// </summary>
    private void ShowValues(List<ResponseValue> values)
    {
        var statuses = new Dictionary<uint, StatusData>();
        foreach (var value in values)
        {
            if (value.Key is uint ioId && value.Value is StatusData statusData)
            {
                statuses[ioId] = statusData;
            }
        }

        foreach (var trackItem in Model.IoTrackItems)
        {
            trackItem.StatusAvaliable = statuses.TryGetValue((uint)trackItem.IoId, out var statusData);
            trackItem.StatusValue = statusData?.ConvertedValue;
        }
    }

    /// <summary>
    /// The control of one setting, wired to its own enable and visibility rules; null when the
    /// item does not describe that setting.
    /// </summary>
    private T CreateSetting<T>(UiControl uiControl, Func<UiControl, T> create) where T : ControlBase
    {
        if (uiControl is null)
        {
            return null;
        }

        var control = create(uiControl);
        _visibilityDependence.OnControl(uiControl, control);
        return control;
    }

    private void ShowColumns(IoTrackItem trackItem)
    {
        Model.ShowUnits |= trackItem.Units is not null;
        Model.ShowPriority |= trackItem.Priority is not null;
        Model.ShowLevels |= trackItem.LowLevel is not null || trackItem.HighLevel is not null;
        Model.ShowEvent |= trackItem.EventOnly is not null;
        Model.ShowOperand |= trackItem.Operand is not null;
        Model.ShowAvaragingConstant |= trackItem.AveragingConstant is not null;
        Model.ShowPhone |= trackItem.Phone is not null;
        Model.ShowSmsText |= trackItem.Text is not null;
    }
}
