/*
 * A selectable item of a collection-backed option, carrying a Value of type T plus notifying
 * display state. That state covers visibility, disabled, warning and option-visibility flags, and
 * the id and strings that hold its visibility and enable settings. Its localization key comes from
 * the collection and item names, and the translation of that key becomes Text.
 */
using System.Windows;
using FMB.Core.Localization;
using ResourcesLibrary;
using WPF.Base;

namespace FMB.Core.Factory.DynamicProperties;

public partial class SelectableDynamicPropertyBase<T> : Model, ILocalizable
{
    private string _collectionName;
    private bool _disabled;
    private string _enableDependOn;
    /// <summary>
    /// Items start visible.
    /// </summary>
    private bool _isVisible = true;
    private bool _isWarning;
    private Visibility _optionVisibility;
    private string _propertyId;
    private string _text;
    private T _value;
    private int _visibilityFromId;
    private string _visibilityFromValues;

    public SelectableDynamicPropertyBase(string collectionName, string itemText)
    {
        // For example, collection "Mode" and item "On" give "Mode[On]"; two empty names give "[]",
        // which skips translation and leaves Text empty.
        LocalizationKey = collectionName + "[" + itemText + "]";
        if (LocalizationKey.Equals("[]"))
            Text = string.Empty;
        else
            Text = Translator.Translate(LocalizationKey, itemText);

        CollectionName = collectionName;
    }

    public SelectableDynamicPropertyBase(string localizationKey)
    {
        LocalizationKey = localizationKey;
        // The key is also passed as the translation's second argument, and CollectionName is left
        // empty.
        Text = Translator.Translate(localizationKey, localizationKey);
        CollectionName = string.Empty;
    }

    public T Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    public string CollectionName
    {
        get => _collectionName;
        set => SetProperty(ref _collectionName, value);
    }

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    public bool Disabled
    {
        get => _disabled;
        set
        {
            // The flag is stored before HandleItemDisable runs, so that handler reads the new
            // state.
            SetProperty(ref _disabled, value);
            HandleItemDisable(value);
        }
    }

    /// <summary>
    /// A plain flag with no change notification, unlike the settings around it.
    /// </summary>
    public bool ClearOnDisable { get; set; }

    public bool IsWarning
    {
        get => _isWarning;
        set => SetProperty(ref _isWarning, value);
    }

    public Visibility OptionVisibility
    {
        get => _optionVisibility;
        set => SetProperty(ref _optionVisibility, value);
    }

    public int VisibilityFromId
    {
        get => _visibilityFromId;
        set => SetProperty(ref _visibilityFromId, value);
    }

    public string VisibilityFromValues
    {
        get => _visibilityFromValues;
        set => SetProperty(ref _visibilityFromValues, value);
    }

    public string EnableDependOn
    {
        get => _enableDependOn;
        set => SetProperty(ref _enableDependOn, value);
    }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public string PropertyId
    {
        get => _propertyId;
        set => SetProperty(ref _propertyId, value);
    }

    public string LocalizationKey { get; }
    public object[] Params { get; }
}
