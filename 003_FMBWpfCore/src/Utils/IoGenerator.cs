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

    public IoModel Model { get; } = new();

    /// <summary>
    /// Adds a row for every item of the configuration, named by its translated name and wired to
    /// its enable and visibility rules. showValues turns on the live value column; clearItems drops
    /// the rows of earlier calls first, while false adds to them (CustomIoControl gathers the
    /// matching items of several configurations into one table).
    /// </summary>
    public void CreateControls(IoConfiguration ioConfiguration, bool showValues, bool clearItems)
    {
        if (clearItems)
        {
            Model.IoTrackItems.Clear();
        }

        Model.ShowValues = showValues;

        foreach (var ioItem in ioConfiguration.IoItems)
        {
            var trackItem = new IoTrackItem
            {
                IoId = ioItem.IoId,
                Name = LabelControl.Create(ioItem.IoId, ioItem.Name),
                Visibility = Visibility.Visible
            };

            _visibilityDependence.OnIoElement(ioItem, trackItem);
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
}
