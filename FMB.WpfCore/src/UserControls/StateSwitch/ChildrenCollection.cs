using System.Collections.ObjectModel;

namespace FMB.WpfCore.UserControls.StateSwitch
{
    /// <summary>
    /// The items of a StateSwitch; its change events add and remove them as the switch's children.
    /// </summary>
    public class ChildrenCollection : ObservableCollection<StateItem>
    {
    }

    /// <summary>
    /// The items of a StateSwitchMasked.
    /// </summary>
    public class ChildrenMaskedCollection : ObservableCollection<StateItemMasked>
    {
    }
}
