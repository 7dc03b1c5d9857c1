namespace FMB.Core.Factory.DynamicProperties;

public partial class SelectableDynamicPropertyBase<T>
{
    /// <summary>
    /// When this option is the parameter's current value and becomes unavailable, the parameter is
    /// reset to its default if the option says so; otherwise the option is flagged as a warning.
    /// </summary>
    private void HandleItemDisable(bool disabled)
    {
        var selected = int.TryParse(PropertyId, out var parameterId)
            && PropertyVault.Default.GetProperty(parameterId) is { IsSuccess: true } property
            && Equals(property.Value.GetValue()?.ToString(), Value?.ToString());

        if (disabled && selected && ClearOnDisable)
        {
            PropertyVault.Default.ResetProperty(parameterId);
            return;
        }

        IsWarning = disabled && selected;
    }
}
