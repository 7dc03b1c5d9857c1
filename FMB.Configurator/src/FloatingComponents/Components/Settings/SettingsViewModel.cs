/*
 * Backs the settings panel, holding two settings objects read from SettingsVault: base settings
 * and custom settings tied to the current device configuration. OnChangedInit must run before the
 * panel is shown, because the constructor loads only the base settings and leaves CustomSettings
 * null. Each browse command opens a dialog and writes the chosen path into one settings object,
 * then raises that property's change notification. Nothing reaches SettingsVault until the save
 * command runs. Saving writes both objects back, shows a confirmation and sends a message that
 * closes the floating panel.
 */
#nullable enable
using System;
using System.IO;

using Configurator.Shared.Functional;

using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;

using FMB.Core.SettingsService;

using FMB.Core.EventMessenger;
using FMB.Core;
using FMB.Configurator.Events;
using FMB.WpfCore.InternalStatuses;

using ResourcesLibrary;

using WPF.Base;
using WPF.Base.Extras;

namespace FMB.Configurator.FloatingComponents.Components.Settings;

public class SettingsViewModel : ViewModel
{
    private BaseSettingsModel _baseSettings;
    private CustomSettings _customSettings;

    /// <summary>
    /// Resolved from the service locator when the object is created, not passed in, so a provider
    /// must already be registered before the first SettingsViewModel is built.
    /// </summary>
    private readonly IConfigurationProvider _configurationProvider =
        ResourceLocator.GetInstance<IConfigurationProvider>();

    /// <summary>
    /// CustomSettings is not loaded here because it depends on the device configuration; it stays
    /// null until OnChangedInit succeeds.
    /// </summary>
    public SettingsViewModel()
    {
        BaseSettings = SettingsVault.GetBaseSettings();
        SaveSettings = new RelayCommand(OnSaveSettings);
        BrowseForConfigurationFile = new RelayCommand(OnBrowseForFile);
        BrowseForDownloadedCerficiatesSaveDir = new RelayCommand(OnBrowseForDownloadedCertificatesSaveDir);
        BrowseForLogDir = new RelayCommand(OnBrowseForLogDir);
        BrowseForAccLogDir = new RelayCommand(OnBrowseForAccLogDir);
        BrowseForPresetsDir = new RelayCommand(OnBrowseForPresetsDir);
    }

    public BaseSettingsModel BaseSettings
    {
        get => _baseSettings;
        set => SetProperty(ref _baseSettings, value);
    }

    public CustomSettings CustomSettings
    {
        get => _customSettings;
        set => SetProperty(ref _customSettings, value);
    }

    public RelayCommand BrowseForPresetsDir { get; private set; }
    /// <summary>
    /// Writes the chosen folder into BaseSettings.PresetsDir; if the dialog is cancelled or closed,
    /// the existing value is kept.
    /// </summary>
    private void OnBrowseForPresetsDir()
    {
        System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

        if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        BaseSettings.PresetsDir = fbd.SelectedPath;
        // Only a nested property of the same object changed, so the notification is raised for
        // BaseSettings as a whole to make bindings that read through it pick up the new path.
        OnPropertyChanged(nameof(BaseSettings));
    }

    /// <summary>
    /// Called by the floating panel each time Settings is opened, after the configuration has been
    /// provided. It re-reads the base settings, so any edits that were not saved are dropped.
    /// </summary>
    public override void OnChangedInit()
    {
        BaseSettings = SettingsVault.GetBaseSettings();

        // Custom settings are looked up by the configuration's Version, HwVersion and SpecId. If
        // Provide fails, CustomSettings keeps its earlier value, which is null on the first open.
        _configurationProvider.Provide()
            .OnSuccess(configuration =>
            {
                CustomSettings = SettingsVault.GetCustomSetting(configuration.Version, configuration.HwVersion, configuration.SpecId);
            });
    }

    public RelayCommand SaveSettings { get; private set; }

    /// <summary>
    /// Saves the base settings first and then the custom settings, confirms to the user, and closes
    /// the panel.
    /// </summary>
    private void OnSaveSettings()
    {
        SettingsVault.SaveBaseSettings(BaseSettings);
        SettingsVault.SetCustomSetting(CustomSettings);
        DialogPublisher.ShowSuccess(StaticLoc.SettingsSaved);
        // FloatingComponentViewModel handles a None request by clearing the component type and
        // name, which hides the panel.
        Messenger.Instance.Send(new FloatingViewChangeEventArgs(FloatingComponentType.None));
    }

    public RelayCommand BrowseForConfigurationFile { get; private set; }
    /// <summary>
    /// Lets the user choose a .cfg or .config file and stores its path as
    /// CustomSettings.ReloadFilePath.
    /// </summary>
    private async void OnBrowseForFile()
    {
        // The dialog opens in the last used save directory; if that is empty or no longer exists,
        // it opens in the application's base directory.
        string initialPath = SettingsVault.GetLastUsedSaveDir();

        if (string.IsNullOrEmpty(initialPath) || !Directory.Exists(initialPath))
        {
            initialPath = AppDomain.CurrentDomain.BaseDirectory;
        }

        OpenFileDialogAdapter openFileDialog = OpenFileDialogAdapter.Create(
            initialPath,
            "TCP (*.cfg)|*.cfg|Configuration (*.config)|*.config",
            "Open");


        // A null dialog result counts as a cancel, the same as false.
        if (!openFileDialog.ShowDialog().GetValueOrDefault())
        {
            return;
        }

        // The file is checked again after the dialog closes, and an error is shown if it is not
        // found.
        if (!File.Exists(openFileDialog.FileName))
        {
            DialogPublisher.ShowError(StaticLoc.FileDoNotExist);
            return;
        }

        // There is nowhere to store the path until OnChangedInit has loaded custom settings, so
        // the selection is dropped in that case.
        if (CustomSettings == null)
        {
            return;
        }

        CustomSettings.ReloadFilePath = openFileDialog.FileName;
        OnPropertyChanged(nameof(CustomSettings));
    }

    public RelayCommand BrowseForDownloadedCerficiatesSaveDir { get; private set; }
    /// <summary>
    /// Follows the same pattern as the presets folder, but sets DownloadedCertificatesSaveDir.
    /// </summary>
    private void OnBrowseForDownloadedCertificatesSaveDir()
    {
        System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

        if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        BaseSettings.DownloadedCertificatesSaveDir = fbd.SelectedPath;
        OnPropertyChanged(nameof(BaseSettings));
    }

    public RelayCommand BrowseForLogDir { get; private set; }
    /// <summary>
    /// Follows the same pattern, but sets LogCaptureDumpDir.
    /// </summary>
    private void OnBrowseForLogDir()
    {
        System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

        if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        BaseSettings.LogCaptureDumpDir = fbd.SelectedPath;
        OnPropertyChanged(nameof(BaseSettings));
    }

    public RelayCommand BrowseForAccLogDir { get; private set; }
    /// <summary>
    /// Follows the same pattern, but sets AccCaptureDir.
    /// </summary>
    private void OnBrowseForAccLogDir()
    {
        System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

        if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        BaseSettings.AccCaptureDir = fbd.SelectedPath;
        OnPropertyChanged(nameof(BaseSettings));
    }
}
