/*
 * Builds an icon path for a HardwareVersion under /Brand;component/Devices/, preferring the alias
 * over the version string and falling back to Unknown.png when the value is not a HardwareVersion
 * or the version is null or holds invalid path characters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;

using Configuration.Generator;

namespace FMB.WpfCore.Converters;

public class DeviceVersionToImagePathConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The second part starts with a slash, so Path.Combine treats it as rooted and returns it
        // alone; the base directory does not appear in the result.
        var workdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "/Brand;component/Devices/");

        if (value is not HardwareVersion hardware)
        {
            return Path.Combine(workdir, "Unknown.png");
        }

        // Custom icon tag
        if (hardware.Alias != null)
        {
            // Colons become underscores, so alias A:B maps to A_B.png.
            var icon = hardware.Alias.Replace(":", "_") + ".png";

            return Path.Combine(workdir, icon);
        }

        // Version bases tag
        if (hardware.Version == null || hardware.Version.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        {
            return Path.Combine(workdir, "Unknown.png");
        }

        var version = hardware.Version.Replace(":", "_") + ".png";

        return Path.Combine(workdir, version);
    }

    public object? ConvertBack(object value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
