using System.Collections.Generic;
using Configuration.Generator;

namespace FMB.Configurator.Branding
{
    /// <summary>
    /// The brand settings the start-up sets from the command line: where the brand data comes from
    /// (the Brand assembly, or a folder given with "load --config=PATH") and which configuration
    /// file to open.
    /// </summary>
    public interface IApplyBrand
    {
        string ConfigurationFilePath { get; set; }

        /// <summary>
        /// The folder holding Families.xml and the family folders; used when LoadedFromAssembly is
        /// false.
        /// </summary>
        string ConfigurationsPath { get; set; }

        bool LoadedFromAssembly { get; set; }

        /// <summary>
        /// The brand's families, read by SetConfigurationsSettings.
        /// </summary>
        IEnumerable<FamilySettings> FamiliesSettings { get; }

        /// <summary>
        /// Reads Families.xml from the chosen brand source.
        /// </summary>
        void SetConfigurationsSettings();

        /// <summary>
        /// Writes Brand assembly preset resources into the presets folder.
        /// </summary>
        void ExtractPresets(List<string> resourceNames);

        /// <summary>
        /// Copies preset files into the presets folder.
        /// </summary>
        void CopyPresets(List<string> filePaths);
    }
}
