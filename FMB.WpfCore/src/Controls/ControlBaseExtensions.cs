/*
 * Searches a tree of controls depth-first for the one whose property has a given id; group boxes
 * hold the nested controls.
 */
using System.Collections.ObjectModel;

namespace FMB.WpfCore.Controls;

public static class ControlBaseExtensions
{
    public static ControlBase FindControl(this ObservableCollection<ControlBase> controls, int propertyIdToFind)
    {
        foreach (var control in controls)
        {
            // A group box's nested controls are searched before its own Property. The first match
            // in collection order is returned, and null when nothing matches.
            if (control is GroupBoxControl gbc)
            {
                var nested = FindControl(gbc.Controls, propertyIdToFind);
                if (nested != null)
                    return nested;
            }

            if (control.Property != null && control.Property.Id == propertyIdToFind)
                return control;
        }

        return null;
    }
}
