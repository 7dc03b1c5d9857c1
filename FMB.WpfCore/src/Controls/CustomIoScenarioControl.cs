/*
 * Builds the editor for one I/O scenario: a source combo box filled from the supplied I/O infos,
 * an operand combo box, low and high level spinners, an activation delay spinner and optional
 * ignore and logic switches. Picking a source copies that I/O's limits into the level spinners,
 * rebuilds the operand choices and reports the change through the callback along with the previous
 * source. The low and high spinners bound each other so low cannot pass high. UpdateSource lets
 * outside code take a source out of this control's choices and put a released one back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Enums;
using Configuration.Generator.Shared.XmlModels.UiControls;
using FMB.Core;
using FMB.Core.Factory.DynamicProperties;
using FMB.WpfCore.Controls.Dependencies;
using TypeConverter = FMB.Core.Helpers.Types.TypeConverter;

namespace FMB.WpfCore.Controls;

public class CustomIoScenarioControl : ControlBase
{
    /// <summary>
    /// Every I/O that can be picked as a source; lookups match on ParameterId.
    /// </summary>
    private readonly IEnumerable<IoInfo> _ioInfos;

    /// <summary>
    /// Gets the source property id, the new source value and the previous one, in that order.
    /// </summary>
    private readonly Action<int, int, int> _sourceChangedAction;
    private IntegerUpDownControl _activationDelayControl;
    private string _groupName;
    private IntegerUpDownControl _highLevelControl;

    private StateSwitchControl _ignore;
    private StateSwitchControl _logic;
    private IntegerUpDownControl _lowLevelControl;
    private ComboBoxControl _operandControl;

    private ComboBoxControl _sourceControl;
    /// <summary>
    /// Source value from the last reported change; it starts at 0, so the first report passes 0 as
    /// the old value.
    /// </summary>
    private int _sourceOldValue;
    private bool _isExpanded;

    public CustomIoScenarioControl(CustomIoScenario scenarioControl, IEnumerable<IoInfo> ioInfos, Action<int, int, int> sourceChangedAction)
    {
        var dependence = ResourceLocator.GetInstance<IVisibilityDependence>();

        _sourceChangedAction = sourceChangedAction;
        _ioInfos = ioInfos;

        GroupName = scenarioControl.GroupName;
        ValidationRule = scenarioControl.Validate;
        Disabled = scenarioControl.Disabled;
        ReadOnly = scenarioControl.ReadOnly;

        // Sets the label on the passed model itself, before the combo box is built from it.
        scenarioControl.Label = "Source";
        SourceControl = ComboBoxControl.Create(scenarioControl, _ioInfos.ToList());

        OperandControl = ComboBoxControl.Create(scenarioControl.Operand, "");
        dependence.OnControl(scenarioControl.Operand, OperandControl);

        LowLevelControl = IntegerUpDownControl.Create(scenarioControl.LowLevel, "LowLevel");
        dependence.OnControl(scenarioControl.LowLevel, LowLevelControl);

        HighLevelControl = IntegerUpDownControl.Create(scenarioControl.HighLevel, "HighLevel");
        dependence.OnControl(scenarioControl.HighLevel, HighLevelControl);

        ActivationDelayControl = IntegerUpDownControl.Create(scenarioControl.ActivationDelay, "ActivationDelay");
        dependence.OnControl(scenarioControl.ActivationDelay, ActivationDelayControl);

        if (scenarioControl.Ignore != null)
        {
            Ignore = StateSwitchControl.Create(scenarioControl.Ignore);
            dependence.OnControl(scenarioControl.Ignore, Ignore);
        }

        if (scenarioControl.Logic != null)
        {
            Logic = StateSwitchControl.Create(scenarioControl.Logic);
            dependence.OnControl(scenarioControl.Logic, Logic);
        }

        // Selects the first I/O, or 0 when the list is empty; no I/O has 0 as its id in that case,
        // so the handler then returns early.
        SourceControl.Property.UpdateValue(_ioInfos.FirstOrDefault()?.ParameterId ?? 0);
        // Handlers are attached only after every child control exists, because they read the other
        // controls.
        SourceControl.Property.PropertyChanged += SourceControl_PropertyChanged;
        LowLevelControl.Property.PropertyChanged += LowLevelProperty_PropertyChanged;
        HighLevelControl.Property.PropertyChanged += HighLevelProperty_PropertyChanged;

        // Runs the source handler once by hand so the limits, the operand list and the callback
        // match the starting source.
        SourceControl_PropertyChanged(SourceControl.Property, null);
    }

    public bool IsExpanded { get => _isExpanded; set => SetProperty(ref _isExpanded, value); }
    public string GroupName { get => _groupName; set => SetProperty(ref _groupName, value); }

    public override ControlType ControlType => ControlType.IoScenario;

    public ComboBoxControl SourceControl
    {
        get => _sourceControl;
        set => SetProperty(ref _sourceControl, value);
    }

    public ComboBoxControl OperandControl
    {
        get => _operandControl;
        set => SetProperty(ref _operandControl, value);
    }

    public IntegerUpDownControl LowLevelControl
    {
        get => _lowLevelControl;
        set => SetProperty(ref _lowLevelControl, value);
    }

    public IntegerUpDownControl HighLevelControl
    {
        get => _highLevelControl;
        set => SetProperty(ref _highLevelControl, value);
    }

    public IntegerUpDownControl ActivationDelayControl
    {
        get => _activationDelayControl;
        set => SetProperty(ref _activationDelayControl, value);
    }

    public StateSwitchControl Ignore
    {
        get => _ignore;
        set => SetProperty(ref _ignore, value);
    }

    public StateSwitchControl Logic
    {
        get => _logic;
        set => SetProperty(ref _logic, value);
    }

    /// <summary>
    /// Sets the model's parameter type to int32 before building the control; the handlers cast the
    /// source and level properties to Int32DynamicProperty.
    /// </summary>
    public static ControlBase Create(CustomIoScenario scenarioControl, IEnumerable<IoInfo> ioInfos, Action<int, int, int> sourceChangeAction)
    {
        scenarioControl.ParameterType = "int32";
        return new CustomIoScenarioControl(scenarioControl, ioInfos, sourceChangeAction);
    }

    /// <summary>
    /// Only acts when the selected value matches an I/O; if nothing matches, the limits, the
    /// operands and _sourceOldValue all stay as they were.
    /// </summary>
    private void SourceControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var senderObject = (Int32DynamicProperty)sender;

        var selectedIoInfo = _ioInfos.FirstOrDefault(i => i.ParameterId == senderObject.Value);
        if (selectedIoInfo == null)
        {
            return;
        }

        ((Int32DynamicProperty)LowLevelControl.Property).MinValue = (int)selectedIoInfo.LowMin;
        ((Int32DynamicProperty)HighLevelControl.Property).MaxValue = (int)selectedIoInfo.HighMax;

        // Keeps the current operand before the list is cleared, so that choice can come back if
        // the new source still offers it.
        var currentOperandValue = (byte)OperandControl.Property.GetValue();
        OperandControl.Collection.Clear();
        // Only visible items pass, and only those for Eco6 or Global; see ItemCanBeAdded.
        foreach (var collectionItem in selectedIoInfo.CollectionItems
                     .Where(c => ItemCanBeAdded(c, VisibleFor.Eco6)))
        {
            OperandControl.Collection.Add(
                new SelectableDynamicPropertyBase<int>(selectedIoInfo.CollectionName, collectionItem.Text)
                {
                    PropertyId = OperandControl.Property.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Value = collectionItem.Value
                }
            );
        }

        // Reports the change before _sourceOldValue moves on, so the callback still gets the old
        // source.
        _sourceChangedAction?.Invoke(senderObject.Id, senderObject.Value, _sourceOldValue);
        _sourceOldValue = senderObject.Value;

        // Taken together, the next three updates leave the operand on the earlier choice if the
        // new list still has it, and on the first item if not. For example, operands 1, 2, 3 with
        // 2 chosen before end on 2, and with 5 chosen before they end on 1. When the list is empty
        // the value is left as it was.
        var maxValueItem = OperandControl.Collection.LastOrDefault();
        if (maxValueItem != null)
        {
            OperandControl.Property.UpdateValue(maxValueItem.Value);
        }

        var minValueItem = OperandControl.Collection.FirstOrDefault();
        if (minValueItem != null)
        {
            OperandControl.Property.UpdateValue(minValueItem.Value);
        }

        if (OperandControl.Collection.Any(c => c.Value == currentOperandValue))
        {
            OperandControl.Property.UpdateValue(currentOperandValue);
        }
    }

    /// <summary>
    /// High's value becomes low's maximum. For example, setting high to 50 stops low at 50.
    /// </summary>
    private void HighLevelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ((Int32DynamicProperty)LowLevelControl.Property).MaxValue = ((Int32DynamicProperty)sender).Value;
    }

    /// <summary>
    /// Low's value becomes high's minimum, which together with the handler above keeps low at or
    /// below high.
    /// </summary>
    private void LowLevelProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ((Int32DynamicProperty)HighLevelControl.Property).MinValue = ((Int32DynamicProperty)sender).Value;
    }

    /// <summary>
    /// Takes value out of the source choices and puts oldValue back if it is missing and is a known
    /// I/O. If the current selection was the removed value, it moves to the first remaining entry.
    /// Then the list is rebuilt in Text order.
    /// </summary>
    public void UpdateSource(int value, int oldValue)
    {
        if (SourceControl.Collection.FirstOrDefault(i => i.Value == oldValue) == null)
        {
            var ioInfo = _ioInfos.FirstOrDefault(i => i.ParameterId == oldValue);
            if (ioInfo != null)
            {
                SourceControl.Collection.Add(
                    new SelectableDynamicPropertyBase<int>(ioInfo.Label)
                    {
                        PropertyId = SourceControl.Property.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        Value = (int)TypeConverter.Convert(typeof(int), ioInfo.ParameterId)
                    }
                );
            }
        }

        var toRemove = SourceControl.Collection.FirstOrDefault(i => i.Value == value);
        if (toRemove != null)
        {
            SourceControl.Collection.Remove(toRemove);

            if ((int)SourceControl.Property.GetValue() == value)
            {
                var first = SourceControl.Collection.FirstOrDefault();
                if (first != null)
                {
                    SourceControl.Property.UpdateValue(first.Value);
                }
            }
        }

        // Assigns a new sorted collection instead of sorting in place, so anything bound to
        // Collection sees a different instance.
        SourceControl.Collection = new System.Collections.ObjectModel.ObservableCollection<SelectableDynamicPropertyBase<int>>(SourceControl.Collection.OrderBy(c => c.Text));
    }

    /// <summary>
    /// Hidden items are always rejected. Global on the item or on the filter accepts any visible
    /// item; otherwise the two must be equal.
    /// </summary>
    private static bool ItemCanBeAdded(CollectionItem item, VisibleFor filter)
    {
        if (!item.Visible)
        {
            return false;
        }

        if (item.VisibleFor == VisibleFor.Global || filter == VisibleFor.Global)
        {
            return true;
        }

        return item.VisibleFor == filter;
    }
}
