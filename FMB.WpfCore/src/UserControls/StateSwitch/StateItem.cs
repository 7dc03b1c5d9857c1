namespace FMB.WpfCore.UserControls.StateSwitch
{
    /// <summary>
    /// An option of a StateSwitch; exactly one item of a switch is checked at a time.
    /// </summary>
    public class StateItem : StateItemBase
    {
        public StateItem()
        {
            DefaultStyleKey = typeof(StateItem);
        }
    }
}
