/*
 * A titled container for child controls, built from an XML GroupBox model that supplies
 * orientation and a wiki link. The heading is translated at construction, and Controls starts
 * empty for callers to fill. Resetting and IO scan lookup walk the children, and NavigateToUrl
 * opens a link through the process service.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using Configuration.Generator.Shared.XmlModels.UiControls;
using FMB.Core;
using FMB.Core.Factory;
using FMB.Core.Localization;
using FMB.Core.Services;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.WpfCore.Controls;

public class GroupBoxControl : ControlBase, ILocalizable
{
    private ObservableCollection<ControlBase> _controls;
    private string _text;

    public GroupBoxControl(GroupBox groupBox, string name)
    {
        LocalizationKey = name;
        Text = Translator.Translate(name);
        Orientation = groupBox.Orientation;
        Controls = new ();
        WikiUrl = groupBox.WikiUrl;
        NavigateToUrl = new (OnNavigateToUrl);
    }

    public override ControlType ControlType => ControlType.GroupBox;

    public ObservableCollection<ControlBase> Controls
    {
        get => _controls;
        set => SetProperty(ref _controls, value);
    }

    public RelayCommand<string> NavigateToUrl { get; }

    public Orientation Orientation { get; }

    public string WikiUrl { get; }
    public string PropertyId { get; }
    public string LocalizationKey { get; }
    public object[] Params { get; }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    /// <summary>
    /// Resets direct children only; what happens inside a nested container depends on that child's
    /// own ResetToDefault.
    /// </summary>
    public void ResetNestedToDefault()
    {
        foreach (var control in Controls)
        {
            control.ResetToDefault();
        }
    }

    private void OnNavigateToUrl(string url)
    {
        // The service is looked up on each call, not stored.
        ResourceLocator.GetInstance<IProcessService>().OpenLocation(url);
    }

    /// <summary>
    /// Depth first, with results from nested group boxes added before the direct children that
    /// allow IO scan or are IO tables. For children [A (scan), Box1 holding B (scan)], the list is
    /// [B, A].
    /// </summary>
    public List<ControlBase> GetAllowedIoScanControls()
    {
        var allControls = new List<ControlBase>();

        foreach (var control in Controls.OfType<GroupBoxControl>())
        {
            allControls.AddRange(control.GetAllowedIoScanControls());
        }

        allControls.AddRange(Controls.Where(x => x.AllowIoScan || x.ControlType == ControlType.IoTable));

        return allControls;
    }

    /// <summary>
    /// Looks only one level into tab controls that are direct children: every control in each tab
    /// item's Content that allows IO scan. Other direct children and nested group boxes are not
    /// searched.
    /// </summary>
    public List<ControlBase> GetAllowedIoScanItems()
    {
        var allSelectableControls = new List<ControlBase>();

        foreach (var tabControl in Controls.OfType<FMB.WpfCore.Controls.TabControl>())
        {
            foreach (var tabItem in tabControl.TabItems)
            {
                foreach (var control in tabItem.Content)
                {
                    if (control.AllowIoScan)
                    {
                        allSelectableControls.Add(control);
                    }
                }
            }
        }

        return allSelectableControls;
    }
}
