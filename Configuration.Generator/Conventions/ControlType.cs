/*
 * Lists control kinds in alphabetical order; no member has an explicit value, so each value is its
 * position and inserting a member shifts the values of all members after it.
 */
namespace Configuration.Generator.Conventions;

/// <summary>
/// The kind of a generated control, used by templates and control logic.
/// </summary>
public enum ControlType
{
    AutoSearch,
    BitMask,
    Button,
    Calculator,
    CanConfigurationView,
    ComboBox,
    CustomBoolean,
    CustomIoScenarioCollection,
    DmIo,
    DoubleUpDown,
    DoutList,
    FileTransfer,
    GenericTable,
    Group,
    GroupBox,
    IntegerUpDown,
    IoDependencyControl,
    IoScenario,
    IoTable,
    Label,
    List,
    Lls,
    LongUpDown,
    PrioritySwitchControl,
    RangeSlider,
    StateSwitch,
    StateSwitchMasked,
    TabControl,
    TableLabelControl,
    TextBox,
    TextBoxDomainControl,
    TextBoxMaskedControl,
    TimePickerControl,
    UIntegerUpDownControl
}
