/*
 * View model for one numbered lock. It wraps the dynamic properties that hold the lock's type, MAC
 * address and enabled flag, and adds connection, unlock, password, status and battery state for
 * the view. Enabled is kept in step with EnabledProperty both ways: the setter writes 1 or 0 into
 * the property, and the property's change event reads the value back. Every other setter only
 * raises change notification through SetProperty.
 */
using System.ComponentModel;
using FMB.Core.Factory.DynamicProperties;
using WPF.Base;

namespace FMB.Core.Communication.Models;

public class TstLock : Model
{
    private int _batteryStatus;
    private bool _connected;
    private bool _enabled;
    private DynamicPropertyBase _enabledProperty;
    private TstStatus _lockStatus;
    private DynamicPropertyBase _macAddress;
    private bool _passwordChangeIsActive;
    private PasswordModel _passwordModel;
    private DynamicPropertyBase _selectedType;

    private TstCurrentAction _tstCurrentAction;
    private bool _unlocked;

    public TstLock(
        int number,
        DynamicPropertyBase selectedType,
        IEnumerable<SelectableDynamicPropertyBase<int>> availableTypes,
        DynamicPropertyBase macAddress,
        DynamicPropertyBase enabledProperty)
    {
        _enabledProperty = enabledProperty;
        // Subscribes before reading the initial value. The value is converted to an int, so 1
        // means enabled and anything else means disabled.
        EnabledProperty.PropertyChanged += EnabledChanged;
        _enabled = Convert.ToInt32(EnabledProperty.GetValue()) == 1;
        _selectedType = selectedType;
        _macAddress = macAddress;
        Number = number;
        // Number counts from 0, and HumanReadableNumber is one higher, so lock 0 shows as 1.
        HumanReadableNumber = number + 1;
        AvailableTypes = availableTypes;
        PasswordModel = new PasswordModel();
    }

    public IEnumerable<SelectableDynamicPropertyBase<int>> AvailableTypes { get; }

    public int Number { get; }

    public int HumanReadableNumber { get; }

    public bool Enabled
    {
        get => _enabled;
        set
        {
            // The dynamic property stores the flag as 1 or 0, and it is updated before the local
            // field.
            var result = value ? 1 : 0;
            EnabledProperty.UpdateValue(result);
            SetProperty(ref _enabled, value);
        }
    }

    public DynamicPropertyBase EnabledProperty
    {
        get => _enabledProperty;
        set => SetProperty(ref _enabledProperty, value);
    }

    public DynamicPropertyBase MacAddress
    {
        get => _macAddress;
        set => SetProperty(ref _macAddress, value);
    }

    public DynamicPropertyBase SelectedType
    {
        get => _selectedType;
        set => SetProperty(ref _selectedType, value);
    }


    public bool Connected
    {
        get => _connected;
        set => SetProperty(ref _connected, value);
    }

    public bool Unlocked
    {
        get => _unlocked;
        set => SetProperty(ref _unlocked, value);
    }

    public TstCurrentAction TstCurrentAction
    {
        get => _tstCurrentAction;
        set => SetProperty(ref _tstCurrentAction, value);
    }

    public PasswordModel PasswordModel
    {
        get => _passwordModel;
        set => SetProperty(ref _passwordModel, value);
    }

    public bool PasswordChangeIsActive
    {
        get => _passwordChangeIsActive;
        set => SetProperty(ref _passwordChangeIsActive, value);
    }

    public TstStatus LockStatus
    {
        get => _lockStatus;
        set => SetProperty(ref _lockStatus, value);
    }

    public int BatteryStatus
    {
        get => _batteryStatus;
        set => SetProperty(ref _batteryStatus, value);
    }

    private void EnabledChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Here the value is unboxed as a byte, while the constructor uses Convert.ToInt32. An
        // unboxing cast needs GetValue to return a boxed byte; any other boxed type throws.
        var value = (byte)(sender as DynamicPropertyBase)!.GetValue();
        Enabled = value == 1;
    }
}
