using System;

namespace FMB.Configurator.Events
{
    /// <summary>
    /// Provides a data for event that raised when clicked start offline configuration button
    /// </summary>
    public class OfflineConfigurationSelectorEventArgs : EventArgs
    {
    }
}
