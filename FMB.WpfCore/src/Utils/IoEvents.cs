using FMB.WpfCore.Controls;
using FMB.WpfCore.UserControls.StateSwitch;

namespace FMB.WpfCore.Utils;

/// <summary>
/// Handles user actions on the switches of I/O rows.
/// </summary>
public class IoEvents
{
    /// <summary>
    /// A click on an option of an I/O switch writes that option's state straight into the switch's
    /// parameter, so the choice counts even where the row's bindings are held back until the row is
    /// committed (I/O rows sit in grids). The item inherits the switch's view model as DataContext;
    /// anything else, or an item left unchecked, is ignored.
    /// </summary>
    public void OnItemMouseUp(object item)
    {
        if (item is StateItemBase { IsChecked: true } stateItem && stateItem.DataContext is ControlBase control)
        {
            control.UpdateValue(stateItem.State);
        }
    }
}
