/*
 * Drives the presets dialog for a table. A presets message resets the model, loads every preset
 * file from the presets folder and keeps those whose id matches the message; the dialog opens if
 * any match. Loading writes the chosen preset's cells into the table, saving serializes the table
 * to a new XML file named after the entered name, and deleting removes the file named after the
 * preset. Each command hides the dialog first.
 */
using Configuration.Generator.Shared.XmlModels.Presets;
using Configurator.Shared.Functional;
using FMB.Core;
using FMB.Core.Communication.Events.Notification;
using FMB.Core.Communication.Events.Presets;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Helpers.Enums;
using FMB.Core.SettingsService;
using FMB.Portation;
using NLog;
using ResourcesLibrary;
using System;
using System.IO;
using System.Linq;
using WPF.Base;

namespace FMB.WpfCore.Controls.DynamicTable.Presets;

public class PresetsViewModel : ViewModel
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private readonly IAwaitableCallBackNotification _awaitableCallBackNotification = ResourceLocator.GetInstance<IAwaitableCallBackNotification>();
    private readonly IPresetManager _presetManager = ResourceLocator.GetInstance<IPresetManager>();
    private PresetsModel _model;

    public PresetsViewModel()
    {
        Model = new PresetsModel { Visible = false };
        LoadCommand = new RelayCommand(OnLoad);
        SaveCommand = new RelayCommand(OnSave);
        CancelCommand = new RelayCommand(OnCancel);
        DeleteCommand = new RelayCommand<Preset>(OnDelete);

        // OnNotification is where the model is filled and made visible.
        Messenger.Instance.Subscribe<PresetsMessageEventArgs>(GetType(), OnNotification);
    }

    public PresetsModel Model
    {
        get => _model;
        set => SetProperty(ref _model, value);
    }

    public RelayCommand LoadCommand { get; }
    public RelayCommand SaveCommand { get; }
    public RelayCommand CancelCommand { get; }
    public RelayCommand<Preset> DeleteCommand { get; }

    /// <summary>
    /// Returns quietly when no preset is selected.
    /// </summary>
    private async void OnLoad()
    {
        Model.Visible = false;

        if (Model.SelectedPreset == null)
        {
            return;
        }

        // The prompt uses the preset's own message and appears only when the preset carries linked
        // parameter changes that the manager can resolve.
        if (Model.SelectedPreset.Changes != null && _presetManager.TryGetParametersChanges(Model.SelectedPreset.Changes.Parameters, out var result))
        {
            var confirmation = await _awaitableCallBackNotification.Start(NotificationType.BinaryQuestion, Model.SelectedPreset.Changes.Message, "Confirmation");

            if (confirmation.IsFailure)
            {
                return;
            }

            // The linked parameters are edited only after the user confirms, as the table cells
            // are. Declining leaves both the parameters and the table untouched.
            foreach (var change in result)
            {
                PropertyVault.Default.UpdateProperty(change.Key, change.Value);
            }
        }

        _presetManager.UpdateTableData(Model.TableData, Model.SelectedPreset.Cells);

        DialogPublisher.ShowSuccess($"{StaticLoc.Preset} {Model.SelectedPreset.Name} {StaticLoc.LoadSuccessful}");
    }

    private void OnSave()
    {
        Model.Visible = false;

        // The folder is created before the name is checked, so it exists even when saving stops on
        // an empty name.
        if (!Directory.Exists(Model.PresetsSettingsPath))
        {
            Directory.CreateDirectory(Model.PresetsSettingsPath);
        }

        if (string.IsNullOrWhiteSpace(Model.NewPresetName))
        {
            DialogPublisher.ShowError(StaticLoc.PresetIsEmpty);
            return;
        }

        // The entered name becomes the file name as typed, with .xml appended, and an existing
        // file is never overwritten.
        var presetFilePath = Path.Combine(Model.PresetsSettingsPath, Model.NewPresetName + ".xml");

        if (File.Exists(presetFilePath))
        {
            DialogPublisher.ShowError($"{StaticLoc.SavePresetFail} {Model.NewPresetName}, {StaticLoc.PresetWithThisNameAlreadyExists}");
            return;
        }

        var preset = _presetManager.GeneratePreset(Model.PresetId, Model.TableData);
        var result = FileStore.Instance.XmlSerialize(preset, presetFilePath);

        if (result.IsFailure)
        {
            DialogPublisher.ShowError(StaticLoc.SavePresetFail);
            return;
        }

        // The name shown is the selected preset's, not the new one. With none selected, the text
        // has two spaces ("Preset  saved"), and Replace collapses them to one.
        DialogPublisher.ShowSuccess($"{StaticLoc.Preset} {Model.SelectedPreset?.Name ?? ""} {StaticLoc.SuccessfullySaved}".Replace("  ", " "));
    }

    private void OnCancel()
    {
        Model.Visible = false;
    }

    private async void OnDelete(Preset selectedPreset)
    {
        Model.Visible = false;

        var confirmation = await _awaitableCallBackNotification.Start(NotificationType.BinaryQuestion, string.Format(StaticLoc.DeletePresetConfirmation,
            selectedPreset.Name), StaticLoc.Confirmation);

        if (confirmation.IsFailure)
        {
            return;
        }

        if (!Directory.Exists(Model.PresetsSettingsPath))
        {
            Log.Error("Directory " + Model.PresetsSettingsPath + " does not exist");
            return;
        }

        // This matches because PopulatePresetsList sets each preset's Name from its file name
        // without extension.
        var filePath = Path.Combine(Model.PresetsSettingsPath, selectedPreset.Name + ".xml");

        if (!File.Exists(filePath))
        {
            Log.Error("File " + filePath + " does not exist");
            return;
        }

        File.Delete(filePath);

        DialogPublisher.ShowSuccess($"{StaticLoc.Preset} {selectedPreset.Name} {StaticLoc.SuccessfullyDeleted}");
    }

    /// <summary>
    /// The reset comes first so presets from an earlier message do not pile up in ListOfPresets.
    /// </summary>
    private void OnNotification(PresetsMessageEventArgs notification)
    {
        Model.Reset();

        PopulatePresetsList();

        Model.PresetId = notification.PresetId;
        Model.TableData = notification.PresetData;

        Model.ListOfMatchingPresets = [.. Model.ListOfPresets.Where(x => x.Id == Model.PresetId)];

        // Only the two display types go on; any other type leaves the dialog hidden and shows no
        // error.
        switch (notification.Type)
        {
            case PresetNotification.ShowModal:
                Model.ViewType = PresetNotification.ShowModal;
                break;

            case PresetNotification.ShowPopUp:
                Model.ViewType = PresetNotification.ShowPopUp;
                break;

            default:
                return;
        }

        if (Model.ListOfMatchingPresets.Count == 0)
        {
            DialogPublisher.ShowError(StaticLoc.NoMatchingPresets);
            return;
        }

        Model.Visible = true;
    }

    /// <summary>
    /// Files that fail to deserialize are logged and skipped. The rest take their Name from the
    /// file name, replacing whatever the file held.
    /// </summary>
    private void PopulatePresetsList()
    {
        Model.PresetsSettingsPath = SettingsVault.PresetsDir;

        if (!Directory.Exists(Model.PresetsSettingsPath))
        {
            Log.Error("Directory " + Model.PresetsSettingsPath + " does not exist, there is nothing to populate");
            return;
        }

        foreach (var fileName in Directory.GetFiles(Model.PresetsSettingsPath, "*.xml"))
        {
            var result = FileStore.Instance.XmlDeserialize<Preset>(fileName);

            if (result.IsFailure)
            {
                Log.Error("Failed to deserialize preset. Preset file name - " + fileName);
                continue;
            }

            var preset = result.Value;

            preset.Name = Path.GetFileNameWithoutExtension(fileName);

            Model.ListOfPresets.Add(preset);
        }
    }
}
