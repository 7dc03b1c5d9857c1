/*
 * TabControl keeps the tabs for the view and a command that opens a link through the process
 * service. Each TabItem exposes its header both as a localization key and, through Translator, as
 * display text.
 */
using System.Collections.ObjectModel;
using Configuration.Generator.Conventions;
using Configuration.Generator.Enums;
using FMB.Core;
using FMB.Core.Localization;
using FMB.Core.Services;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.WpfCore.Controls;

public class TabControl : ControlBase
{
    private ObservableCollection<TabItem> _tabItems;

    public TabControl(string wikiUrl)
    {
        WikiUrl = wikiUrl;
        NavigateToUrl = new RelayCommand<string>(OnNavigateToUrl);
    }

    public ObservableCollection<TabItem> TabItems
    {
        get => _tabItems;
        set
        {
            _tabItems = value;

            // A single tab is padded with a second tab that has a blank header. The passed
            // collection itself is changed, so the caller then sees two items.
            if (_tabItems.Count == 1)
            {
                _tabItems.Add(new TabItem { Header = string.Empty });
            }
        }
    }

    public override ControlType ControlType => ControlType.TabControl;

    public RelayCommand<string> NavigateToUrl { get; }
    public string WikiUrl { get; }

    private void OnNavigateToUrl(string url)
    {
        // The process service is resolved on every execution rather than stored.
        ResourceLocator.GetInstance<IProcessService>().OpenLocation(url);
    }
}

public sealed class TabItem : ILocalizable
{
    public string Header { get; set; }
    public string UnlocalizedValue => Header;
    public string WikiUrl { get; set; }
    public ObservableCollection<ControlBase> Content { get; set; }
    public Orientation Orientation { get; set; }
    public string LocalizationKey => Header;
    public string PropertyId { get; }
    public object[] Params { get; }
    /// <summary>
    /// Translated on each read, so the text follows the current language; PropertyId and Params are
    /// never set and stay null.
    /// </summary>
    public string Text => Translator.Translate(Header);
}
