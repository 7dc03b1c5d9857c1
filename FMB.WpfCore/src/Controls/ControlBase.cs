/*
 * Abstract base for generated control view models. It holds the dynamic property that stores the
 * control's value, together with UI state: validation rule, visibility, disabled and read-only
 * flags. Changes are announced through SetProperty. The value operations all forward to Property,
 * so Property must be assigned before they are called. Subclasses extend PropertyInitialized,
 * UpdateAllowed and CustomControlScan.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Configuration.Generator.Conventions;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using WPF.Base;

namespace FMB.WpfCore.Controls;

public abstract class ControlBase : ViewModel
{
    private bool _disabled;
    private DynamicPropertyBase _property;
    private bool _readOnly;
    private string _validationRule;
    private Visibility _visibility;
    public abstract ControlType ControlType { get; }

    public DynamicPropertyBase Property
    {
        get => _property;
        // PropertyInitialized is handed to SetProperty as its callback, so subclasses can react to
        // a new property there.
        set => SetProperty(ref _property, value, PropertyInitialized);
    }

    public string ValidationRule
    {
        get => _validationRule;
        set => SetProperty(ref _validationRule, value);
    }

    public Visibility Visibility
    {
        get => _visibility;
        set
        {
            SetProperty(ref _visibility, value);
            // Checks the field rather than whether the value changed, so every assignment of
            // Visible, repeated or not, reruns UpdateAllowed.
            if (_visibility == Visibility.Visible)
            {
                UpdateAllowed();
            }
        }
    }

    public bool Disabled
    {
        get => _disabled;
        set
        {
            SetProperty(ref _disabled, value);

            // Disabling pushes ValueOnDisabled into the property through UpdateValue. Enabling, or
            // a null or empty ValueOnDisabled, leaves the value alone. ValueOnDisabled therefore
            // has to be set before Disabled for this to take effect.
            if (value && !string.IsNullOrEmpty(ValueOnDisabled))
                UpdateValue(ValueOnDisabled);
        }
    }

    public string ValueOnDisabled { get; set; }

    public bool ReadOnly
    {
        get => _readOnly;
        set => SetProperty(ref _readOnly, value);
    }

    public virtual bool AllowIoScan => false;
    
    public virtual void UpdateAllowed()
    {
    }

    public void CommitValue(object value)
    {
        Property.CommitValue(value);
    }

    public void UpdateValue(object value)
    {
        Property.UpdateValue(value);
    }

    public string GetModelValue()
    {
        // Converts GetValue's result with ToString, so a null Property or a null value throws
        // NullReferenceException.
        return Property.GetValue().ToString();
    }

    public void ResetToDefault()
    {
        Property.ResetToDefault();
    }
    
    public virtual void PropertyInitialized()
    {
    }

    public virtual Task CustomControlScan(CancellationToken cancellationToken)
    {
        // Default scan finishes at once with no work; CustomIoControl overrides it.
        return Task.FromResult<object>(null);
    }
}
