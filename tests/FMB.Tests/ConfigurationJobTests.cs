using Configuration.Generator;
using FMB.Configurator.Branding;
using FMB.Core.Factory;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// Reading and writing the device's configuration as the main window joins them: the screens of
/// the shipped description fill the vault, Read commits the device's values into it, Write sends
/// what was edited since.
/// </summary>
[Collection(nameof(PropertyVault))]
public class ConfigurationJobTests : DeviceJobTests
{
    private readonly IConfigurationProvider _provider;

    public ConfigurationJobTests()
    {
        var applyBrand = new ApplyBrand();
        applyBrand.Initialize();
        _provider = BrandConfiguration.CreateProvider(applyBrand);
    }

    [Fact]
    public async Task WriteAfterReadSendsOnlyTheEditedParametersAndTheDeviceKeepsThem()
    {
        await ConnectAsync();
        _provider.SetCurrentConfigurationByIdentity(_provider.ExistingConfigurationVersions.Single().Identity,
            CurrentDevice.FwHwFeatures, CurrentDevice.HardwareInfo, "");
        BrandConfiguration.FillVault(_provider.Provide().Value);
        var read = await Executor.OnReadConfigurationAsyncCommand(None);
        await PropertyVault.Default.UpdatePropertyVaultWithNewValues(read.Value);

        PropertyVault.Default.UpdateProperty(1011, "ntp.example");
        PropertyVault.Default.UpdateProperty(2005, 8080);
        var changes = PropertyVault.Default.ResolveChanges().Value;
        var written = await Executor.OnStoreConfigurationAsyncCommand(changes!, None);

        Assert.Equal(PropertyVault.Default.DynamicProperties.Keys.Cast<int>().Order(), read.Value.Select(x => Convert.ToInt32(x.Key)).Order());
        Assert.Equal([1011, 2005], changes.Keys);
        Assert.True(written.IsSuccess);
        Assert.Equal(("ntp.example", "8080"), (Tracker.StoredParameters[1011], Tracker.StoredParameters[2005]));
    }
}
