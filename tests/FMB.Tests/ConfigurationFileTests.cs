/*
 * Tests the brand's configuration files and descriptions through the program's own classes. xUnit
 * builds a new instance for each test. That instance has its own temporary folder, ApplyBrand,
 * CurrentDevice and provider, and Dispose deletes the folder. Files are written with FileStore in
 * the semicolon-separated .cfg form or the XML .config form and then opened through Open. Open
 * fills the vault with FileParameters as soon as the device's configuration type changes. Because
 * PropertyVault.Default is static, the collection attribute keeps these tests from running in
 * parallel with the other vault tests.
 */
using System.Reflection;
using System.Xml.Serialization;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Branding;
using FMB.Configurator.Startup;
using FMB.Configurator.Startup.Commands;
using FMB.Core;
using FMB.Core.Communication.ResponseHandlers;
using FMB.Core.Communication.ResponseParsers;
using FMB.Core.Communication.ResponseValidators;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Portation;
using ResourcesLibrary;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Configuration descriptions of the brand, configuration files and the rules a description sets,
/// through the program's own classes.
/// </summary>
[Collection(nameof(PropertyVault))]
public class ConfigurationFileTests : IDisposable
{
    /// <summary>
    /// These are the three ids the portation carries plus 1010, 1012 and 10005, the last two being
    /// edited by tests. Only these ids are in the vault, so changes and current values cover
    /// nothing else.
    /// </summary>
    private static readonly int[] FileParameters = [1000, 1010, 1011, 1012, 10000, 10005];
    /// <summary>
    /// CreateTempSubdirectory makes a new uniquely named folder for each test instance, so file
    /// names can repeat across tests without clashing.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly ApplyBrand _applyBrand = new();
    private readonly CurrentDevice _currentDevice = new();
    private readonly IConfigurationProvider _provider;

    public ConfigurationFileTests()
    {
        // The brand is initialized before the provider is built from it.
        _applyBrand.Initialize();
        _provider = BrandConfiguration.CreateProvider(_applyBrand);
    }

    public void Dispose() => Directory.Delete(_folder, true);

    /// <summary>
    /// Version 03.28.07 and hardware FMB920 match the shipped description, which the brand-folder
    /// test copies by replacing exactly these strings. The three items carry 2, "ntp.example" and
    /// 900, which the first test reads back.
    /// </summary>
    private ConfigurationPortation Portation(string version = "03.28.07") => new()
    {
        Version = version,
        HwVersion = "FMB920",
        SpecId = 1,
        ConfigurationPortationItems =
        {
            new ConfigurationPortationItem { Id = 1000, Value = "2" },
            new ConfigurationPortationItem { Id = 1011, Value = "ntp.example" },
            new ConfigurationPortationItem { Id = 10000, Value = "900" }
        }
    };

    /// <summary>
    /// Opening the file selects its configuration; the screens built for it hold the parameters.
    /// </summary>
    private void Open(string path)
    {
        // Subscribing on the device means the fill runs in the middle of OpenConfigurationFile,
        // once the file's configuration type has been set. Each call adds another handler, but
        // every fill clears the vault first.
        _currentDevice.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(CurrentDevice.ConfigurationType))
            {
                BrandConfiguration.FillVault(_provider.Provide().Value, FileParameters);
            }
        };
        new OpenConfiguration(_provider).OpenConfigurationFile(path, _currentDevice);
    }

    /// <summary>
    /// The test runs once per file form: a name ending in .config is written as XML and any other
    /// as semicolon-separated text.
    /// </summary>
    [Theory]
    [InlineData("device.cfg")]
    [InlineData("device.config")]
    public void AFileOpensItsConfigurationWithItsValuesAsChanges(string fileName)
    {
        var path = Path.Combine(_folder, fileName);
        if (fileName.EndsWith(".config"))
        {
            FileStore.Instance.XmlSerialize(Portation(), path, true);
        }
        else
        {
            FileStore.Instance.SemiColonSeparated(Portation(), path, true);
        }

        Open(path);

        Assert.Equal(ConfigurationType.Offline, _currentDevice.ConfigurationType);
        Assert.Equal("FMB920", _currentDevice.FmType);
        // The vault's changes map parameter ids to values of the property's kind. Here that gives
        // an int for 1000 and 10000 and a string for 1011, matching the casts below.
        var changes = PropertyVault.Default.ResolveChanges().Value;
        Assert.Equal((2, "ntp.example", 900), ((int)changes[1000], (string)changes[1011], (int)changes[10000]));
    }

    [Fact]
    public void AFileOfAVersionTheBrandDoesNotHaveIsRefused()
    {
        var path = Path.Combine(_folder, "old.cfg");
        // 01.02.03 is not one of the brand's versions, so opening the file has to fail.
        FileStore.Instance.SemiColonSeparated(Portation("01.02.03"), path, true);

        // The refusal is shown as a message; the messenger that shows it is not set up without WPF.
        Assert.Throws<InvalidOperationException>(() => Open(path));

        // The failed open leaves the device unset and the provider without a current
        // configuration.
        Assert.Equal(ConfigurationType.NotSet, _currentDevice.ConfigurationType);
        Assert.True(_provider.Provide().IsFailure);
    }

    [Fact]
    public async Task ASavedFileReopensWithTheSameValues()
    {
        var path = Path.Combine(_folder, "saved.config");
        // The file is opened from the .cfg form and saved to the .config form, so the round trip
        // crosses both formats.
        Open(WriteCfg(Portation()));
        // Parameter 1012 is edited to 6 before saving, so the saved file holds an edited value and
        // not only the portation's values.
        PropertyVault.Default.UpdateProperty(1012, 6);
        var executor = new CommandExecutor(_currentDevice,
            new LogInListResponseHandler(new LogInListResponseValidator(), new LogInListResponseParser()));

        var saved = await executor.OnStoreConfigurationToFileAsyncCommand(_provider.Provide(), path, CancellationToken.None);
        // Captured after saving: this is exactly what the file should bring back.
        var before = PropertyVault.Default.GetCurrentValues().Value;
        // Resetting 1011 makes the vault differ from the saved state, so the final equality shows
        // the reopened file restored the value.
        PropertyVault.Default.ResetProperty(1011);
        Open(path);

        Assert.True(saved.IsSuccess);
        Assert.Equal(before, PropertyVault.Default.GetCurrentValues().Value);
    }

    private string WriteCfg(ConfigurationPortation portation)
    {
        var path = Path.Combine(_folder, "device.cfg");
        // Every call writes the same device.cfg in the test folder, replacing any earlier one.
        FileStore.Instance.SemiColonSeparated(portation, path, true);
        return path;
    }

    [Fact]
    public void ABrandFolderGivenOnTheCommandLineListsItsConfigurations()
    {
        var brand = Path.Combine(_folder, "brand");
        var configurations = Path.Combine(brand, "FMB", "Configurations");
        Directory.CreateDirectory(configurations);
        File.WriteAllText(Path.Combine(brand, "Families.xml"),
            "<Families><Family Name=\"FMB\" ConfigurationsPath=\"FMB/Configurations\" PresetsPath=\"FMB/Presets\" /></Families>");
        // Single throws unless the shipped brand has exactly one description.
        var description = _provider.ExistingConfigurationVersions.Single();
        // Three copies of the shipped description go into the folder, each named
        // hardware_version.xml. The pair 03.28.07 and FMB920 is left unchanged, so that copy keeps
        // the shipped Identity checked below.
        foreach (var (version, hardware) in new[] { ("03.28.07", "FMB920"), ("03.29.01", "FMB920"), ("03.28.07", "FMB140") })
        {
            File.WriteAllText(Path.Combine(configurations, $"{hardware}_{version}.xml"), BrandDescription()
                .Replace("Version=\"03.28.07\"", $"Version=\"{version}\"")
                .Replace("HwVersion=\"FMB920\" FmType=\"FMB920\"", $"HwVersion=\"{hardware}\" FmType=\"{hardware}\""));
        }

        var folderBrand = new ApplyBrand();
        folderBrand.Initialize();
        // "load --config=folder" points the new brand at the folder. A provider built from it
        // afterwards lists the folder's descriptions.
        CommandDispatcher.DispatchCommand([new LoadBrandCommand(folderBrand), new OpenCfgCommand(folderBrand)], ["load", $"--config={brand}"]);
        var versions = BrandConfiguration.CreateProvider(folderBrand).ExistingConfigurationVersions.ToList();

        Assert.Equal(3, versions.Count);
        Assert.Contains(versions, x => x.FmType == "FMB140");
        Assert.Contains(versions, x => x.SoftwareVersion == "03.29.01");
        Assert.Contains(versions, x => x.Identity == description.Identity);
    }

    private static string BrandDescription()
    {
        var assembly = System.Reflection.Assembly.Load("Brand");
        // Single throws unless exactly one resource name in the Brand assembly contains
        // "Configurations.".
        using var stream = assembly.GetManifestResourceStream(assembly.GetManifestResourceNames().Single(x => x.Contains("Configurations.")));
        return new StreamReader(stream!).ReadToEnd();
    }

    /// <summary>
    /// The screens place every control kind a description may hold, and its rules tie its
    /// parameters.
    /// </summary>
    [Fact]
    public void TheDescriptionPlacesEveryControlKindAndItsRulesTieItsParameters()
    {
        var configuration = _provider.SetCurrentConfigurationByIdentity(_provider.ExistingConfigurationVersions.Single().Identity,
            _currentDevice.FwHwFeatures, _currentDevice.HardwareInfo, "");
        // These are the element types declared on ViewConfiguration.UiControls, that is, the
        // control kinds the XML serializer accepts on a screen.
        var kinds = typeof(ViewConfiguration).GetProperty(nameof(ViewConfiguration.UiControls))!.GetCustomAttributes<XmlElementAttribute>();
        BrandConfiguration.FillVault(_provider.Provide().Value, FileParameters);
        // Rules are assigned after the fill, so they apply to the properties already in the vault.
        PropertyVault.Default.AssignRules(_provider.Provide().Value.PropertyRules);

        PropertyVault.Default.UpdateProperty(10005, 1800);
        // The rule ties 10000 to 10005. After 10005 is set to 1800, the 600 written to 10000 does
        // not stay, and 10000 reads 1800.
        PropertyVault.Default.UpdateProperty(10000, 600);

        Assert.True(configuration.IsSuccess);
        // Superset checks that every control kind found on the description's screens is one of the
        // declared kinds.
        Assert.Superset(kinds.Select(x => x.Type!.Name).ToHashSet(),
            BrandConfiguration.Controls(_provider.Provide().Value).Select(x => x.GetType().Name).ToHashSet());
        Assert.Equal(1800, PropertyVault.Default.GetPropertyValue<int>(10000).Value);
    }

    /// <summary>
    /// The help of a parameter is its tooltip and description, found by its label (by its id when
    /// it has none, as an I/O item's settings); the rule's question is a header and a body.
    /// </summary>
    [Fact]
    public void EveryParameterHasHelpAndTheRuleItsQuestion()
    {
        _provider.SetCurrentConfigurationByIdentity(_provider.ExistingConfigurationVersions.Single().Identity,
            _currentDevice.FwHwFeatures, _currentDevice.HardwareInfo, "");
        var configuration = _provider.Provide().Value;
        // Single requires the description's rules to hold exactly one dependency in total.
        var question = configuration.PropertyRules.SelectMany(x => x.Dependencies).Single().Message;

        var (header, body) = new RuleMessageCreator().Create(question, "");

        // A parameter with a label is looked up by its label. One without a label, such as an I/O
        // item's setting, is looked up by its id as text.
        Assert.All(BrandConfiguration.Parameters(configuration), x => Assert.All(
            [Translator.TranslateTooltip(x.Label, x.Label is null ? x.ParameterId.ToString() : null),
             Translator.TranslateDescription(x.Label, x.Label is null ? x.ParameterId.ToString() : null)], Assert.NotEmpty));
        Assert.Equal(("Sleep Mode and Static Navigation", "Static Navigation does not work in Ultra Deep Sleep. Disable Sleep Mode?"), (header, body));
    }

    [Fact]
    public void TheBrandsPresetsAreExtractedWithoutReplacingTheUsers()
    {
        // Presets go to the test's fresh, empty folder, so the file count after extraction equals
        // the resource count.
        _applyBrand.PresetsSettingsPath = _folder;
        var ownPreset = Path.Combine(_folder, "ServiceNumbers.xml");
        var resources = System.Reflection.Assembly.Load("Brand").GetManifestResourceNames().Where(x => x.Contains("Presets.")).ToList();

        _applyBrand.ExtractPresets(resources);
        var extracted = Directory.GetFiles(_folder).Length;
        File.WriteAllText(ownPreset, "<Preset Id=\"1\" />");
        // The second extraction runs after ServiceNumbers.xml was overwritten, and the assertion
        // below requires that content to survive.
        _applyBrand.ExtractPresets(resources);

        Assert.Equal(resources.Count, extracted);
        Assert.Equal("<Preset Id=\"1\" />", File.ReadAllText(ownPreset));
    }
}
