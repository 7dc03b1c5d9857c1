using System.Collections.ObjectModel;

namespace FMB.Portation
{
    /// <summary>
    /// A device configuration as stored in a file: the firmware version and hardware it belongs
    /// to, and the parameter values by id.
    /// </summary>
    public class ConfigurationPortation
    {
        public string Version { get; set; }

        public string HwVersion { get; set; }

        public int SpecId { get; set; }

        public ObservableCollection<ConfigurationPortationItem> ConfigurationPortationItems { get; } = new();
    }
}
