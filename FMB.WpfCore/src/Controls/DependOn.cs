namespace FMB.WpfCore.Controls
{
    /// <summary>
    /// What a menu entry needs before it can be used: nothing, or a connected device.
    /// </summary>
    public enum DependOn
    {
        None,
        OnlineDevice
    }
}
