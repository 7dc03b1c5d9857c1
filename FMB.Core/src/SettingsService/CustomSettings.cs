/*
 * Per-firmware entry recording whether settings load from the device or from a reload file, and
 * that file's path.
 */
namespace FMB.Core.SettingsService
{
    public enum LoadType
    {
        LoadFromDevice,
        LoadFromReload,
        NotSet
    }

    public class CustomSettings
    {
        public CustomSettings(string name)
        {
            Name = name;
            // New entries default to loading from the device.
            LoadType = LoadType.LoadFromDevice;
            ReloadFilePath = string.Empty;
        }

        //e.g. 01.11.05-HW1-101
        public string Name { get; set; }

        public LoadType LoadType { get; set; }

        public string ReloadFilePath { get; set; }
    }
}
