/*
 * Controls are built by a name-based dispatch that hands each XML model to a factory. Container
 * branches call back into GenerateControls or GenerateTabItems, so nesting is handled by mutual
 * recursion until leaf controls are reached. The visibility registry and configuration provider
 * are resolved from the resource locator once, when the class is first used, and every call at
 * every nesting level shares them. The isTableControl flag is passed as false by this class's own
 * callers and only reaches collection and masked text box controls.
 */
using System.Collections.ObjectModel;
using Configuration.Generator;
using Configuration.Generator.Conventions;
using FMB.Core;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.WpfCore.Controls.Dependencies;
using ResourcesLibrary;
using Configuration.Generator.Shared;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using Configuration.Generator.Shared.XmlModels.Enums;
using Configuration.Generator.Shared.XmlModels.RangeSlider;
using Configuration.Generator.Shared.XmlModels.UiControls;
using ButtonModel = Configuration.Generator.Shared.XmlModels.ButtonModel;
using CalculatorModel = Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator.CalculatorModel;
using DtcControl = FMB.WpfCore.Controls.Dtc.DtcReader;
using RangeSliderModel = Configuration.Generator.Shared.XmlModels.RangeSlider.RangeSliderModel;
using TableControl = Configuration.Generator.Shared.XmlModels.TableControl;

namespace FMB.WpfCore.Controls;

/// <summary>
/// Turns XML control models into view-model controls, recursing through groups, group boxes and
/// tabs.
/// </summary>
public static class Generators
{
    /// <summary>
    /// Each control that GenerateControls produces, at any depth, is registered here together with
    /// its model, so visibility rules span nested groups.
    /// </summary>
    private static readonly IVisibilityDependence VisibilityDependence = ResourceLocator.GetInstance<IVisibilityDependence>();
    /// <summary>
    /// Only the CustomIoTable branch uses this provider.
    /// </summary>
    private static readonly IConfigurationProvider ConfigurationProvider = ResourceLocator.GetInstance<IConfigurationProvider>();

    /// <summary>
    /// The ioInfos list, null by default, is passed down to group boxes and custom IO scenario
    /// collections; group and tab branches do not forward it.
    /// </summary>
    public static ObservableCollection<ControlBase> GenerateControls(ICollection<UiControl> uiControls, IEnumerable<IoInfo>? ioInfos = null)
    {
        // Capacity is sized from the input count, but the result can be shorter when some models
        // produce no control.
        var controlsList = new List<ControlBase>(uiControls.Count);
        foreach (var uiControl in uiControls)
        {
            var control = GenerateControlByType(uiControl, ioInfos, false);
            if (control is not null)
            {
                // Visibility rules are registered only for controls actually produced; unknown
                // model types return null and are dropped.
                VisibilityDependence.OnControl(uiControl, control);
                // Output keeps the order of the input models.
                controlsList.Add(control);
            }
        }

        // The list is wrapped in a new observable collection, so later edits to the list itself
        // are not involved.
        return new (controlsList);
    }

    /// <summary>
    /// Unlike GenerateControls, this calls the dispatcher directly, so the group box behind each
    /// tab is never registered with the visibility registry; only its nested controls are.
    /// </summary>
    public static ObservableCollection<TabItem> GenerateTabItems(ICollection<UiControl> uiControls)
    {
        // With no group boxes among the models, the result is an empty collection rather than
        // null.
        var tabItems = new ObservableCollection<TabItem>();
        foreach (var uiControl in uiControls)
        {
            // Only group boxes become tabs; any other nested type is built and then discarded.
            if (GenerateControlByType(uiControl, Array.Empty<IoInfo>(), false) is GroupBoxControl control)
            {
                // A tab takes the group box's child controls, text, orientation and wiki link; the
                // GroupBoxControl object itself is not kept.
                tabItems.Add(new () { Content = control.Controls, Header = control.Text, Orientation = control.Orientation, WikiUrl = control.WikiUrl });
            }
        }

        return tabItems;
    }

    /// <summary>
    /// Dispatch is on the simple runtime type name, so two model classes with the same name in
    /// different namespaces map to the same branch. Entries are tried in order.
    /// </summary>
    public static ControlBase? GenerateControlByType(UiControl uiControl, IEnumerable<IoInfo>? ioInfos, bool isTableControl) => uiControl.GetType().Name switch
    {
        nameof(GroupBox) => GenerateGroupBoxControl(uiControl as GroupBox, ioInfos),
        nameof(CustomIoScenarioCollection) => CustomIoScenarioCollectionControl.Create(uiControl as CustomIoScenarioCollection, ioInfos),
        nameof(Collection) => GenerateCollectionControl(uiControl, isTableControl),
        nameof(CustomIoTable) => new CustomIoControl(uiControl, ConfigurationProvider),
        nameof(FileTransfer) => FileTransferControl.Create(uiControl as FileTransfer),
        nameof(CanConfiguration) => CanConfigurationControl.Create(uiControl),
        nameof(Group) => GenerateGroupControl(uiControl),
        nameof(TableLabel) => new TableLabelControl(uiControl),
        nameof(TextBoxMasked) => TextBoxMaskedControl.Create(uiControl, isTableControl),
        nameof(TextBoxDomain) => TextBoxDomainControl.Create(uiControl),
        nameof(BitMask) => BitMaskControl.Create(uiControl),
        nameof(DropDownList) => ComboBoxControl.Create(uiControl, "", VisibleFor.All),
        nameof(List) => ListControl.Create(uiControl),
        nameof(Lls) => LlsControl.Create(uiControl),
        nameof(NumberInput) => CreateNumericControl(uiControl),
        nameof(TextBox) or nameof(Mac) or nameof(Pin) => TextBoxControl.Create(uiControl),
        nameof(TabGroup) => GenerateTabControl(uiControl),
        nameof(PrioritySwitch) => PrioritySwitchControlFactory.Create(uiControl),
        nameof(TableControl) => DynamicTableControl.Create(uiControl as TableControl),
        nameof(CalculatorModel) => CalculatorControl.Create(uiControl as CalculatorModel),
        nameof(ButtonModel) => ButtonControl.Create(uiControl as ButtonModel),
        nameof(RangeSliderModel) => RangeSliderControl.Create(uiControl as RangeSliderModel),
        nameof(AutoScan) => AutoScanControl.Create(),
        nameof(DtcControl) => DtcControl.Create(uiControl as Configuration.Generator.Shared.XmlModels.DtcControl),
        nameof(TimePicker) => TimePickerControl.Create(uiControl),
        _ => null
    };

    /// <summary>
    /// The group name is used only when Label is null; an empty label is kept as is. The nested
    /// controls are built with the same ioInfos.
    /// </summary>
    private static GroupBoxControl GenerateGroupBoxControl(GroupBox groupBox, IEnumerable<IoInfo>? ioInfos) =>
        new (groupBox, groupBox.Label ?? groupBox.GroupName) { Controls = GenerateControls(groupBox.NestedControls, ioInfos) };

    /// <summary>
    /// Nested controls get no ioInfos, unlike group boxes.
    /// </summary>
    private static GroupControl GenerateGroupControl(UiControl uiControl) => new (uiControl.Orientation) { Controls = GenerateControls(uiControl.NestedControls) };

    /// <summary>
    /// Children go through GenerateTabItems, so only nested group boxes show up as tabs.
    /// </summary>
    private static TabControl GenerateTabControl(UiControl uiControl) => new (uiControl.WikiUrl) { TabItems = GenerateTabItems(uiControl.NestedControls) };

    private static ControlBase GenerateCollectionControl(UiControl uiControl, bool isTableControl)
    {
        // The mask picks the variant: a null or empty mask gives a plain state switch, and any
        // non-empty mask gives the masked one.
        return string.IsNullOrEmpty(uiControl.CollectionConfiguration.Mask)
            ? StateSwitchControl.Create(uiControl, isTableControl)
            : StateSwitchMaskedControl.Create(uiControl, isTableControl);
    }

    /// <summary>
    /// For example, "Float" gives a float control, "UInt32" gives an unsigned integer control, and
    /// "int32" or "int16" falls through to the default integer control.
    /// </summary>
    private static ControlBase CreateNumericControl(UiControl uiControl)
    {
        // Matching ignores case. Any other or missing type, including null, falls back to a 32-bit
        // integer control.
        return string.Equals(uiControl.ParameterType, "float", StringComparison.OrdinalIgnoreCase)
            ? FloatUpDownControl.Create(uiControl, "")
            : string.Equals(uiControl.ParameterType, "double", StringComparison.OrdinalIgnoreCase)
                ? DoubleUpDownControl.Create(uiControl, "")
                : string.Equals(uiControl.ParameterType, "int64", StringComparison.OrdinalIgnoreCase)
                    ? LongUpDownControl.Create(uiControl)
                    : string.Equals(uiControl.ParameterType, "uint32", StringComparison.OrdinalIgnoreCase)
                        ? UIntegerUpDownControl.Create(uiControl)
                        : IntegerUpDownControl.Create(uiControl, "");
    }
}
