using System.Runtime.Loader;
using FMB.Core.SettingsService;
using Xunit;

namespace FMB.Tests;

/// <summary>
/// The settings file under the user's application data folder ($XDG_CONFIG_HOME on Linux).
/// </summary>
public class SettingsVaultTests
{
    [Fact]
    public void SettingsSavedWithoutTheirFolderAreReadBackAtTheNextStart()
    {
        // Without WPF the first start reads a settings file (not the program's resource); its
        // folder is gone by the time a setting is saved.
        var applicationData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(applicationData, "Jalterex"));
        File.WriteAllText(Path.Combine(applicationData, "Jalterex", "Settings.json"), "{}");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", applicationData);
        _ = SettingsVault.GetLocale();
        Directory.Delete(applicationData, true);

        var uniqueId = SettingsVault.GetUniqueId();
        var baseSettings = SettingsVault.GetBaseSettings();
        baseSettings.LogCaptureTime = 7;
        SettingsVault.SaveBaseSettings(baseSettings);

        var nextStart = new AssemblyLoadContext("next start", isCollectible: true).LoadFromAssemblyPath(typeof(SettingsVault).Assembly.Location);
        var vault = nextStart.GetType(typeof(SettingsVault).FullName);
        Assert.Equal(uniqueId, vault.GetMethod(nameof(SettingsVault.GetUniqueId)).Invoke(null, null));
        Assert.Equal(7, vault.GetProperty(nameof(SettingsVault.LogCaptureTime)).GetValue(null));
    }
}
