/*
 * A plain container of child controls with a changeable orientation; unlike the group box it takes
 * no model or label and starts with an empty collection. Replacing Controls or Orientation raises
 * change notification through SetProperty, while adding items relies on the collection's own
 * notifications.
 */
using System.Collections.ObjectModel;
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using FMB.Core.Localization;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls;

public class GroupControl : ControlBase, ILocalizable
{
    private ObservableCollection<ControlBase> _controls;
    private Orientation _orientation;
    private string _text;

    public GroupControl(Orientation orientation)
    {
        Orientation = orientation;
        Controls = new ();
    }

    public ObservableCollection<ControlBase> Controls
    {
        get => _controls;
        set => SetProperty(ref _controls, value);
    }

    public Orientation Orientation
    {
        get => _orientation;
        set => SetProperty(ref _orientation, value);
    }

    public override ControlType ControlType => ControlType.Group;
    public string TooltipLocalizationKey { get; }
    public string UnlocalizedValue { get; }
    public string PropertyId { get; }
    public string LocalizationKey { get; }
    public object[] Params { get; }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }
}
