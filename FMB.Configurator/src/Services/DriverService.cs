/*
 * Reports whether a USB serial driver is installed. It reads Windows' driver package list under
 * HKLM and takes the first package whose key name contains "usb2ser" and whose Provider value
 * matches a fixed vendor name, ignoring case. It then searches that package's OemPath folder, in
 * the x64 or x86 subfolder for the running OS, recursively for usb2ser.sys. Every failure becomes
 * an empty string, which HasDriverInstalled turns into false: no key, no matching package, a null
 * or missing folder, or a registry exception.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NLog;

namespace FMB.Configurator.Services
{
    public class DriverService : IDriverService
    {
        private const string _driverRegPath = @"SYSTEM\DriverDatabase\DriverPackages";
        private const string _driverFileName = "usb2ser.sys";
        
        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Check whether device driver is installed
        /// </summary>
        public bool HasDriverInstalled()
        {
            string path = GetDriverPathFromRegistry();
            return !string.IsNullOrEmpty(GetDriverFilePath(path));
        }

        private static string GetDriverFilePath(string driverPath)
        {
            // A null path returned from the registry lookup is caught here too, so it counts as
            // not installed.
            if (string.IsNullOrWhiteSpace(driverPath) ||
                !Directory.Exists(driverPath))
            {
                return string.Empty;
            }

            // Only the subfolder for the OS bitness is searched. On 64-bit Windows that is
            // <OemPath>\x64 and everything below it, so a package that holds only the other
            // architecture counts as not installed.
            string bitSearchPath = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            string dirPath = Path.Combine(driverPath, bitSearchPath);

            if (!Directory.Exists(dirPath))
            {
                return string.Empty;
            }

            return Directory.GetFiles(dirPath, _driverFileName, SearchOption.AllDirectories)
                .FirstOrDefault() ?? string.Empty;
        }
        private static string GetDriverPathFromRegistry()
        {
            // Registry errors such as denied access are logged and treated as "no driver", not
            // thrown to the caller.
            try
            {
                using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                using (var key = localKey.OpenSubKey(_driverRegPath))
                {
                    if (key == null)
                    {
                        return string.Empty;
                    }

                    // The package key names are filtered by substring, case-sensitive, before any
                    // Provider value is read.
                    var enumerableKeys = key.GetSubKeyNames().Where(n => n.Contains("usb2ser")).ToArray();
                    if (!enumerableKeys.Any())
                    {
                        return string.Empty;
                    }

                    return GetPathFromKeys(enumerableKeys, key);
                }
            }
            catch (Exception e)
            {
                _log.Error(e, "Failed while reading registry for driver path.");
                return string.Empty;
            }
        }

        private static string GetPathFromKeys(string[] enumerableKeys, RegistryKey key)
        {
            foreach (var driverKey in enumerableKeys)
            {
                var subKey = key.OpenSubKey(driverKey);
                if (subKey != null)
                {
                    var provider = subKey.GetValue("Provider");
                    var hasMtkDrivers =
                        string.Equals($"{provider}", "MediaTek", StringComparison.InvariantCultureIgnoreCase);
                    if (hasMtkDrivers)
                    {
                        // The first package with the matching provider wins, even if its OemPath
                        // value is missing. In that case this returns null, and GetDriverFilePath
                        // treats null as not installed.
                        return subKey.GetValue("OemPath")?.ToString();
                    }
                }
            }

            return string.Empty;
        }
    }
}
