using System;
using FMB.Configurator.FloatingComponents;

namespace FMB.Configurator.Events;

/// <summary>
/// Asks for a side panel to open, or for the open one to close (None, or the same panel again).
/// </summary>
public class FloatingViewChangeEventArgs : EventArgs
{
    public FloatingViewChangeEventArgs(FloatingComponentType componentType)
    {
        ComponentType = componentType;
    }

    public FloatingComponentType ComponentType { get; }
}
