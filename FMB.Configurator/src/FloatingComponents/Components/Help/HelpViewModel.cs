using FMB.Core.Localization;
using WPF.Base;

namespace FMB.Configurator.FloatingComponents.Components.Help;

/// <summary>
/// The help panel: the help text of the last parameter whose tooltip asked for it.
/// </summary>
public class HelpViewModel : ViewModel
{
    private HelpObject _visibleHelpObject;

    public HelpObject VisibleHelpObject
    {
        get => _visibleHelpObject;
        set => SetProperty(ref _visibleHelpObject, value);
    }
}
