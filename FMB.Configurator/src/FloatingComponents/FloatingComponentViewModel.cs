/*
 * Runs the floating side panel that shows settings, language, info or help content. It creates the
 * view models for those components and keeps the current component in a FloatingComponentModel
 * that the view binds to. Open requests come through Messenger as FloatingViewChangeEventArgs, or
 * as ToolTipEventArgs for help, and all of them end in OnViewChanged. OnViewChanged decides
 * whether to close, open or ignore a request. The panel also closes when the device's
 * configuration type changes to Basic, or when the close command runs.
 */
#nullable enable
using System;
using System.ComponentModel;

using Configurator.Shared.Functional;

using Configuration.Generator;

using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents.Components.Help;
using FMB.Configurator.FloatingComponents.Components.Language;
using FMB.Configurator.FloatingComponents.Components.Settings;
using FMB.Core;
using FMB.Core.Conventions;
using FMB.Core.Device;
using FMB.Core.EventMessenger;
using FMB.WpfCore.Controls.Tooltip;
using FMB.WpfCore.InternalStatuses;

using ResourcesLibrary;

using WPF.Base;

namespace FMB.Configurator.FloatingComponents;

public class FloatingComponentViewModel : ViewModel
{
    private readonly IConfigurationProvider _configurationProvider;
    private readonly CurrentDevice _currentDevice;
    private FloatingComponentModel _floatingComponentModel;

    public FloatingComponentViewModel(IConfigurationProvider configurationProvider, CurrentDevice currentDevice)
    {
        _currentDevice = currentDevice;
        _configurationProvider = configurationProvider;
        // The handler closes the panel whenever the device switches to a Basic configuration.
        _currentDevice.PropertyChanged += CurrentDevice_PropertyChanged;

        // The child view models are created once and reused, so opening Settings again refreshes
        // SettingsViewModel through OnChangedInit rather than building a new one.
        SettingsViewModel = new SettingsViewModel();
        LanguageViewModel = new LanguageViewModel();
        HelpViewModel = new HelpViewModel();
        FloatingComponentModel = new FloatingComponentModel();
        CloseView = new RelayCommand(OnCloseView);

        // Subscriptions are keyed by this type. Other components, such as SettingsViewModel after
        // a save, open or close the panel by sending this message.
        Messenger.Instance.Subscribe<FloatingViewChangeEventArgs>(
            GetType(),
            OnViewChanged);

        Messenger.Instance.Subscribe<ToolTipEventArgs>(
            GetType(),
            OnHelpRequested);
    }

    public FloatingComponentModel FloatingComponentModel
    {
        get => _floatingComponentModel;
        set => SetProperty(ref _floatingComponentModel, value);
    }

    public SettingsViewModel SettingsViewModel { get; private set; }

    public LanguageViewModel LanguageViewModel { get; private set; }

    public HelpViewModel HelpViewModel { get; }

    private void CurrentDevice_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only changes to ConfigurationType matter here; all other device property changes are
        // ignored.
        if (!string.Equals(e.PropertyName, nameof(DeviceBase.ConfigurationType), StringComparison.Ordinal))
        {
            return;
        }

        if (_currentDevice.ConfigurationType is ConfigurationType.Basic)
        {
            // Only the component type is reset; CurrentFloatingComponentName keeps its value.
            FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
        }
    }

    /// <summary>
    /// The help object is set first because the Help case in OnViewChanged opens the panel only
    /// when VisibleHelpObject is not null.
    /// </summary>
    private void OnHelpRequested(ToolTipEventArgs args)
    {
        HelpViewModel.VisibleHelpObject = args.HelpObject;
        OnViewChanged(new FloatingViewChangeEventArgs(FloatingComponentType.Help));
    }

    /// <summary>
    /// Asking for the component that is already open closes it. For example, requesting Settings
    /// while Settings is shown sets the type to None. Help is left out of this toggle, so a new
    /// tooltip request while help is open shows the new help object instead of closing the panel.
    /// </summary>
    private void OnViewChanged(FloatingViewChangeEventArgs args)
    {
        if (args.ComponentType == FloatingComponentModel.CurrentComponentType &&
            FloatingComponentModel.CurrentComponentType != FloatingComponentType.None &&
            FloatingComponentModel.CurrentComponentType != FloatingComponentType.Help)
        {
            FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
            return;
        }

        switch (args.ComponentType)
        {
            case FloatingComponentType.None:
                // A None request clears both the type and the title, which hides the panel.
                FloatingComponentModel.CurrentComponentType = args.ComponentType;
                FloatingComponentModel.CurrentFloatingComponentName = string.Empty;
                break;

            case FloatingComponentType.Info:
                FloatingComponentModel.CurrentComponentType = args.ComponentType;
                FloatingComponentModel.CurrentFloatingComponentName = StaticLoc.Info;
                break;

            case FloatingComponentType.Help:
                // When no help object has been set, the request is ignored and the current
                // component stays open.
                if (HelpViewModel.VisibleHelpObject is not null)
                {
                    FloatingComponentModel.CurrentComponentType = args.ComponentType;
                    FloatingComponentModel.CurrentFloatingComponentName = StaticLoc.Help;
                }

                break;

            case FloatingComponentType.Settings:
                // Settings opens only if the device configuration can be provided. OnChangedInit
                // runs before the type changes, so the view model is loaded before its template is
                // applied. If Provide fails, nothing changes.
                _configurationProvider.Provide()
                    .OnSuccess(_ =>
                    {
                        SettingsViewModel.OnChangedInit();
                        FloatingComponentModel.CurrentComponentType = args.ComponentType;
                        FloatingComponentModel.CurrentFloatingComponentName = StaticLoc.Settings;
                    });
                break;

            case FloatingComponentType.Language:
                FloatingComponentModel.CurrentComponentType = args.ComponentType;
                FloatingComponentModel.CurrentFloatingComponentName = StaticLoc.Language;
                break;
        }
    }

    /// <summary>
    /// Closing sets only the component type to None and leaves the title as it was.
    /// </summary>
    public RelayCommand CloseView { get; private set; }

    private void OnCloseView() => FloatingComponentModel.CurrentComponentType = FloatingComponentType.None;
}
