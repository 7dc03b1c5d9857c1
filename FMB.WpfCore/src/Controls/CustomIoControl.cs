/*
 * View model for a custom IO group. On construction it sets the label text and header from the UI
 * control and takes the IoGenerator from the resource locator. It exposes the generator's Model,
 * then has the generator create controls only for IO items whose CustomIoItemName equals the
 * control's. Scanning is handed to the generator's InfiniteScan, and AllowIoScan reports true.
 */
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Factory;
using FMB.Core.Localization;
using FMB.WpfCore.Controls.Models;
using FMB.WpfCore.Utils;

namespace FMB.WpfCore.Controls;

public class CustomIoControl : ControlBase, ILocalizable
{
    private readonly IoGenerator _ioGenerator;
    private string _header;
    private string _LocalizationKey;
    private string _text;

    public CustomIoControl(UiControl uiControl, IConfigurationProvider configurationProvider)
    {
        LocalizationKey = uiControl.Label;
        Text = ResourcesLibrary.Translator.Translate(uiControl.Label);
        // A null CustomIoItemName becomes an empty header, but the filter in CreateCustomControls
        // still compares items against the original value.
        Header = uiControl.CustomIoItemName ?? string.Empty;
        _ioGenerator = ResourceLocator.GetInstance<IoGenerator>();
        Model = _ioGenerator.Model;
        CreateCustomControls(uiControl, configurationProvider);
    }

    public IoModel Model { get; set; }

    public string Header
    {
        get => _header;
        set => SetProperty(ref _header, value);
    }

    public override bool AllowIoScan => true;
    public override ControlType ControlType => ControlType.CustomBoolean;
    public string PropertyId { get; }

    public string LocalizationKey
    {
        get => _LocalizationKey;
        set => SetProperty(ref _LocalizationKey, value);
    }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public object[] Params { get; }

    public void CreateCustomControls(UiControl uiControl, IConfigurationProvider configurationProvider)
    {
        var fullConfiguration = configurationProvider.Provide();

        foreach (var ioConfiguration in fullConfiguration.Value.IoConfigurations)
        {
            // The shallow copy lets IoItems be replaced by the filtered list without changing the
            // provider's configuration. FindAll returns a new list, while the copy's other members
            // stay shared with the original.
            var customIoItemCopy = (IoConfiguration)ioConfiguration.ShallowCopy();
            customIoItemCopy.IoItems = ioConfiguration.IoItems.FindAll(x => x.CustomIoItemName == uiControl.CustomIoItemName);
            // Runs once for each IO configuration, so the generator receives every configuration,
            // including ones whose filtered item list is empty.
            _ioGenerator.CreateControls(customIoItemCopy, true, false);
        }
    }

    /// <summary>
    /// The scan runs until the token is cancelled or the generator's task ends.
    /// </summary>
    public override async Task CustomControlScan(CancellationToken cancellationToken) =>
      await _ioGenerator.InfiniteScan(cancellationToken);
}
