/*
 * Holds the state of the floating panel: which component is open, its localized title, and a data
 * context for the panel. Each setter goes through SetProperty, so bindings are notified when a
 * value changes.
 */
using FMB.WpfCore.InternalStatuses;

using WPF.Base;

namespace FMB.Configurator.FloatingComponents;

public class FloatingComponentModel : Model
{
    private FloatingComponentType _currentComponentType;
    /// <summary>
    /// Empty when no component is open; otherwise a localized title taken from StaticLoc.
    /// </summary>
    private string _currentFloatingComponentName;
    private ViewModel _floatingWindowDataContext;

    public ViewModel FloatingWindowDataContext
    {
        get => _floatingWindowDataContext;
        set => SetProperty(ref _floatingWindowDataContext, value);
    }

    public FloatingComponentType CurrentComponentType
    {
        get => _currentComponentType;
        set => SetProperty(ref _currentComponentType, value);
    }

    public string CurrentFloatingComponentName
    {
        get => _currentFloatingComponentName;
        set => SetProperty(ref _currentFloatingComponentName, value);
    }
}
