using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Configuration.Generator;

namespace FMB.Configurator.Branding
{
    /// <summary>
    /// The brand data source. From the Brand assembly, locations are resource name prefixes (a
    /// family folder "FMB/Presets" becomes "&lt;root namespace&gt;.FMB.Presets.") and files are
    /// resource names; from a folder, locations and files are paths under ConfigurationsPath.
    /// Presets never overwrite a preset of the same name already in PresetsSettingsPath.
    /// </summary>
    public class ApplyBrand : IApplyBrand, IConfigurationSettings
    {
        private const string BrandAssemblyName = "Brand";
        private const string FamiliesFileName = "Families.xml";
        private const string PresetsMarker = "Presets.";

        private static readonly XmlSerializer FamiliesSerializer =
            new(typeof(List<FamilySettings>), new XmlRootAttribute("Families"));

        private List<FamilySettings> _familiesSettings = new();

        public string ConfigurationFilePath { get; set; }

        public string ConfigurationsPath { get; set; }

        public bool LoadedFromAssembly { get; set; } = true;

        /// <summary>
        /// The user's presets folder.
        /// </summary>
        public string PresetsSettingsPath { get; set; }

        public IEnumerable<FamilySettings> FamiliesSettings => _familiesSettings;

        /// <summary>
        /// Resets to the default source, the Brand assembly; nothing is read until
        /// SetConfigurationsSettings.
        /// </summary>
        public void Initialize()
        {
            LoadedFromAssembly = true;
            ConfigurationsPath = null;
            _familiesSettings = new List<FamilySettings>();
        }

        public void SetConfigurationsSettings()
        {
            if (LoadedFromAssembly)
            {
                var familiesResource = BrandAssembly.GetManifestResourceNames()
                    .Single(name => name.EndsWith("." + FamiliesFileName, StringComparison.Ordinal));
                var rootPrefix = familiesResource[..^FamiliesFileName.Length];
                using var stream = BrandAssembly.GetManifestResourceStream(familiesResource);
                _familiesSettings = ReadFamilies(stream, path => rootPrefix + path.Replace('/', '.').Replace('\\', '.') + ".");
            }
            else
            {
                var root = Path.GetFullPath(ConfigurationsPath);
                using var stream = File.OpenRead(Path.Combine(root, FamiliesFileName));
                _familiesSettings = ReadFamilies(stream, path => Path.GetFullPath(Path.Combine(root, path)));
            }
        }

        public IEnumerable<string> GetFiles(string location)
        {
            if (LoadedFromAssembly)
            {
                return BrandAssembly.GetManifestResourceNames().Where(name => name.StartsWith(location, StringComparison.Ordinal));
            }

            return Directory.Exists(location) ? Directory.GetFiles(location) : Enumerable.Empty<string>();
        }

        public Stream OpenFile(string file) =>
            LoadedFromAssembly ? BrandAssembly.GetManifestResourceStream(file) : File.OpenRead(file);

        /// <summary>
        /// A resource "...Presets.Name.xml" becomes the file "Name.xml".
        /// </summary>
        public void ExtractPresets(List<string> resourceNames)
        {
            foreach (var resourceName in resourceNames)
            {
                var presetName = resourceName[(resourceName.LastIndexOf(PresetsMarker, StringComparison.Ordinal) + PresetsMarker.Length)..];
                var target = PresetTarget(Path.GetFileNameWithoutExtension(presetName) + ".xml");
                if (target is null)
                {
                    continue;
                }

                using var source = BrandAssembly.GetManifestResourceStream(resourceName);
                using var file = File.Create(target);
                source.CopyTo(file);
            }
        }

        public void CopyPresets(List<string> filePaths)
        {
            foreach (var filePath in filePaths)
            {
                var target = PresetTarget(Path.GetFileName(filePath));
                if (target is not null)
                {
                    File.Copy(filePath, target);
                }
            }
        }

        private static Assembly BrandAssembly => Assembly.Load(BrandAssemblyName);

        private static List<FamilySettings> ReadFamilies(Stream stream, Func<string, string> locate)
        {
            var families = (List<FamilySettings>)FamiliesSerializer.Deserialize(stream);
            foreach (var family in families)
            {
                family.ConfigurationsPath = locate(family.ConfigurationsPath);
                family.PresetsPath = locate(family.PresetsPath);
            }

            return families;
        }

        /// <summary>
        /// The path for a preset in the presets folder, or null when the user already has it.
        /// </summary>
        private string PresetTarget(string fileName)
        {
            Directory.CreateDirectory(PresetsSettingsPath);
            var target = Path.Combine(PresetsSettingsPath, fileName);
            return File.Exists(target) ? null : target;
        }
    }
}
