/*
 * Builds a configuration page at run time from a ViewConfiguration and keeps its I/O-backed
 * controls refreshed. CreateControls sets the layout orientation, generates the control list into
 * the model, and remembers the FOTA group box if there is one. An ICCID status message then
 * enables or disables that group box. InfiniteScan gathers a scan task for every control that
 * allows I/O scanning, including those nested in group boxes, and waits until all of them finish
 * or are cancelled. CreateControls has to run before the other two can act on any controls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

using Configuration.Generator.Shared.XmlModels;

using Configurator.Shared.Functional;

using FMB.Configurator.Generated.CustomWrapPanel;
using FMB.Core;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Helpers.Enums;
using FMB.WpfCore.Controls;
using FMB.WpfCore.Interfaces;

using WPF.Base.Utils;

namespace FMB.Configurator.Generated;

/// <summary>
/// Interaction logic for GeneratedView.xaml
/// </summary>
public partial class GeneratedView
{
    public GeneratedView()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Links this view model to GeneratedView as its dynamic content.
/// </summary>
[DynamicContent(typeof(GeneratedView))]
public class GeneratedViewModel
    : ConfigurableViewModelAbstract<ViewConfiguration, GeneratedModel>
{
    private readonly CurrentDevice _currentDevice;
    /// <summary>
    /// Set by CreateControls; while it is null, ICCID status messages have no effect.
    /// </summary>
    private ControlBase _fotaGroupBox;
    private Orientation _orientation;

    public GeneratedViewModel(CurrentDevice currentDevice)
    {
        Model = new GeneratedModel();

        Messenger.Instance
            .Subscribe<FMB.Core.Device.CurrentDeviceUpdateService.EventArgs.IccidStatusChangedEventArgs>(GetType(),
                OnCurrentDeviceUpdateServiceIccidStatusChanged);

        this._currentDevice = currentDevice;
    }

    public override sealed GeneratedModel Model { get; set; }

    public override bool HaveInfiniteTask => true;

    public Orientation Orientation
    {
        get => _orientation;
        set => SetProperty(ref _orientation, value);
    }

    private void OnCurrentDeviceUpdateServiceIccidStatusChanged(
        FMB.Core.Device.CurrentDeviceUpdateService.EventArgs.IccidStatusChangedEventArgs args)
    {
        // Applies only when the device reports the StatusExt protocol feature. The group box is
        // disabled for any bind status other than Normal and enabled again when the status returns
        // to Normal.
        if (_fotaGroupBox is not null && _currentDevice.StatusProtocolFeatures.HasFlag(FMB.Core.Conventions.StatusProtocolFeatures.StatusExt))
        {
            _fotaGroupBox.Disabled = args.IccidBindStatus != IccidBindStatus.Normal;
        }
    }

    public Result CreateControls(ViewConfiguration viewConfiguration, IEnumerable<IoInfo> ioInfos)
    {
        // The configuration's numeric orientation is cast directly to the WPF Orientation enum, so
        // its values must match that enum.
        Orientation = (Orientation)viewConfiguration.Orientation;

        Model.Controls = Generators.GenerateControls(viewConfiguration.UiControls, ioInfos);

        // Finds the FOTA group box by its localization key; only the first match is kept, and the
        // field is null when there is no match.
        _fotaGroupBox = Model.Controls
            .FirstOrDefault(c => c is GroupBoxControl { LocalizationKey: "FOTA WEB Settings" });

        // This method always returns success; a failure inside GenerateControls is not turned into
        // a failed Result here.
        return Result.Ok();
    }

    /// <summary>
    /// Only top-level controls are checked directly. A group box contributes its own allowed
    /// controls and items, and all scans share the one cancellation token.
    /// </summary>
    public override async Task InfiniteScan(CancellationToken cancellationToken)
    {
        List<Task> customChanelTasks = new List<Task>();

        foreach (ControlBase control in Model.Controls)
        {
            // A control with scanning allowed is scanned as a whole, and the continue means that
            // even if it is a group box, its children are not added on their own. Any value other
            // than true falls through to the group box check.
            if (control.AllowIoScan is true)
            {
                customChanelTasks.Add(control.CustomControlScan(cancellationToken));
                continue;
            }

            if (control is GroupBoxControl parentGroupBox)
            {
                foreach (ControlBase controlBase in parentGroupBox.GetAllowedIoScanControls())
                {
                    customChanelTasks.Add(controlBase.CustomControlScan(cancellationToken));
                }

                foreach (ControlBase controlBase in parentGroupBox.GetAllowedIoScanItems())
                {
                    customChanelTasks.Add(controlBase.CustomControlScan(cancellationToken));
                }
            }

        }

        // The returned task finishes only when every scan has ended, and it faults if any scan
        // faults.
        await Task.WhenAll(customChanelTasks);
    }
}
