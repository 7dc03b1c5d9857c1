/*
 * Turns a configured list of byte choices into a radio-button style selector bound to one shared
 * dynamic property. The factory methods generate that property in PropertyVault.Default, build one
 * selectable item per visible configured choice, and decide how many buttons go in each row. After
 * construction the control watches the property and resets it to its default whenever it holds a
 * value that no button offers. It also mirrors later additions to and removals from the button
 * list into the base class's allowed values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers.Types;
using FMB.Core.Localization;
using ResourcesLibrary;
using WPF.Base;
using TypeConverter = FMB.Core.Helpers.Types.TypeConverter;

namespace FMB.WpfCore.Controls;

/// <summary>
///     Hosts the state of switch control
/// </summary>
public class StateSwitchControl : CollectionControlBase<byte>, ILocalizable
{
    /// <summary>
    /// Number of buttons per row; the factories set it to a configured count, to the number of
    /// choices, or to 2.
    /// </summary>
    private int _buttonsInRow;
    /// <summary>
    /// Callback for a mouse-up on an item; only CreateIo with a callback argument sets it.
    /// </summary>
    private Action<object> _onItemMouseUpPredicate;
    private string _text;

    public StateSwitchControl(DynamicPropertyBase property, List<SelectableDynamicPropertyBase<byte>> collection, int buttonsInRow = 2)
    {
        ButtonsInRow = buttonsInRow;

        Property = property;
        // Subscribed so that every change of the bound property is checked against the available
        // choices in StateChanged.
        Property.PropertyChanged += StateChanged;
        Collection = new ObservableCollection<SelectableDynamicPropertyBase<byte>>(collection);
        // Attached after the ObservableCollection is built from the list. That constructor copies
        // the items without raising Add, so only later changes reach Collection_CollectionChanged.
        Collection.CollectionChanged += Collection_CollectionChanged;
    }

    public override ControlType ControlType => ControlType.StateSwitch;

    public int ButtonsInRow
    {
        get => _buttonsInRow;
        set => SetProperty(ref _buttonsInRow, value);
    }

    public Action<object> OnItemMouseUpPredicate
    {
        get => _onItemMouseUpPredicate;
        set => SetProperty(ref _onItemMouseUpPredicate, value);
    }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    /// <summary>
    /// Formatted with the invariant culture so the ID text does not depend on the user's locale.
    /// </summary>
    public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);
    public string LocalizationKey { get; private set; }
    /// <summary>
    /// Returns an empty array rather than null, since there are no format arguments.
    /// </summary>
    public object[] Params => Array.Empty<object>();

    /// <summary>
    /// Runs for any change notification from the bound property, whatever property name it carries.
    /// </summary>
    private void StateChanged(object prop, PropertyChangedEventArgs e)
    {
        // A collapsed control skips the check entirely, so its property may keep a value that has
        // no matching button.
        if (Visibility == Visibility.Collapsed)
        {
            return;
        }

        if (prop is not DynamicPropertyBase property)
        {
            return;
        }

        // With buttons for 0 and 1, a property value of 3 matches no item and is reset to its
        // default, while a value of 1 is kept. With an empty collection, every value is reset.
        var valueSet = (byte)TypeConverter.Convert(typeof(byte), property.GetValue());
        if (Collection.All(x => x.Value != valueSet))
        {
            property.ResetToDefault();
        }
    }

    private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only Add and Remove are mirrored into the allowed values; Replace, Move and Reset are
        // ignored.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (SelectableDynamicPropertyBase<byte> collectionRange in e.NewItems)
                {
                    AddAllowedValue(collectionRange.Value);
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                foreach (SelectableDynamicPropertyBase<byte> collectionRange in e.OldItems)
                {
                    RemoveAllowedValue(collectionRange.Value);
                }

                break;
        }
    }

    /// <summary>
    ///     Create StateSwitchControl aka radiobuttons using uiControl.
    ///     If uiControl related to table, collection item count sets as button on row count.
    /// </summary>
    /// <param name="uiControl"></param>
    /// <param name="isTableControl"></param>
    /// <returns>StateSwitchControl</returns>
    public static StateSwitchControl Create(UiControl uiControl, bool isTableControl = false)
    {
        // The property is generated from the UI control, and the selections below take the same
        // parameter ID.
        var property = PropertyVault.Default.GenerateProperty(uiControl);
        var collection = GetAvailableSelections(uiControl);
        // Row size precedence starts at the default of 2, then a positive configured ButtonsInRow,
        // and for tables the count of all configured items, hidden ones included, which overrides
        // both.
        var buttonsInRow = 2;

        if (uiControl.ButtonsInRow > 0)
        {
            buttonsInRow = uiControl.ButtonsInRow;
        }

        if (isTableControl)
        {
            buttonsInRow = uiControl.CollectionConfiguration.CollectionItems.Count;
        }

        // The object initializer runs after the constructor, so these values are set once the
        // property and the collection are already wired.
        return new StateSwitchControl(property, collection, buttonsInRow)
        {
            LocalizationKey = uiControl.Label,
            Text = Translator.Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            LabelControl = LabelControl.Create(uiControl),
            ValueOnDisabled = uiControl.ValueOnDisabled
        };
    }

    /// <summary>
    ///     This method is used to create StateSwitch controls with IO method. Collection item count sets as button on row
    ///     count.
    /// </summary>
    /// <param name="uiControl"></param>
    /// <param name="onItemMouseUpPredicate"></param>
    /// <returns>StateSwitchControl</returns>
    public static StateSwitchControl CreateIo(UiControl uiControl, Action<object> onItemMouseUpPredicate = null)
    {
        var property = PropertyVault.Default.GenerateProperty(uiControl);
        var collection = GetAvailableSelections(uiControl);

        // Row size equals the number of visible choices, so all buttons fit on one row; unlike
        // Create, this does not set ValueOnDisabled.
        return new StateSwitchControl(property, collection, collection.Count)
        {
            LocalizationKey = uiControl.Label,
            Text = Translator.Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            LabelControl = LabelControl.Create(uiControl),
            OnItemMouseUpPredicate = onItemMouseUpPredicate
        };
    }

    /// <summary>
    ///     This method is used to create StateSwitch control where driver needs to manually set parameter ID. Collection item
    ///     count sets as button on row count.
    /// </summary>
    /// <param name="parameterId"></param>
    /// <param name="uiControl"></param>
    /// <param name="defaultValue"></param>
    /// <returns>StateSwitchControl</returns>
    public static StateSwitchControl CreateIo(int parameterId, UiControl uiControl, object defaultValue)
    {
        var property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue);
        // The caller's parameter ID is used both for the property and for each item's PropertyId,
        // in place of the UI control's own ID.
        var collection = GetAvailableSelections(parameterId, uiControl);

        return new StateSwitchControl(property, collection, collection.Count)
        {
            LocalizationKey = uiControl.Label,
            Text = Translator.Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            LabelControl = LabelControl.Create(uiControl)
        };
    }

    /// <summary>
    ///     Create StateSwitch control for geo fencing purposes where driver needs to manually set parameter ID.
    ///     Buttons in row are 2.
    /// </summary>
    /// <param name="parameterId"></param>
    /// <param name="uiControl"></param>
    /// <param name="defaultValue"></param>
    /// <returns>StateSwitchControl</returns>
    public static StateSwitchControl CreateGeoFencing(int parameterId, UiControl uiControl, object defaultValue)
    {
        var property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue);
        var collection = GetAvailableSelections(parameterId, uiControl);

        // Fixed at two buttons per row, whatever ButtonsInRow the configuration holds.
        return new StateSwitchControl(property, collection, 2)
        {
            LocalizationKey = uiControl.Label,
            Text = Translator.Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            LabelControl = LabelControl.Create(uiControl)
        };
    }

    /// <summary>
    /// Builds one item per visible configured choice, in configuration order. Each item's value is
    /// converted to a byte, and its visibility, enable and clear-on-disable settings are copied
    /// over.
    /// </summary>
    private static List<SelectableDynamicPropertyBase<byte>> GetAvailableSelections(UiControl uiControl)
    {
        var availableSelections = new List<SelectableDynamicPropertyBase<byte>>();

        foreach (var collectionItem in uiControl.CollectionConfiguration.CollectionItems.Where(x => x.Visible))
        {
            availableSelections.Add(new SelectableDynamicPropertyBase<byte>(uiControl.CollectionConfiguration.Name, collectionItem.Text)
            {
                PropertyId = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                Value = (byte)TypeConverter.Convert(typeof(byte), collectionItem.Value),
                VisibilityFromId = collectionItem.VisibilityDependOnId,
                VisibilityFromValues = collectionItem.VisibilityDependOnValues,
                EnableDependOn = collectionItem.EnableDependOn,
                ClearOnDisable = collectionItem.ClearOnDisable
            });
        }

        return availableSelections;
    }

    /// <summary>
    /// Works like the overload above but is keyed to the given parameter ID, and its items carry no
    /// visibility, enable or clear-on-disable settings.
    /// </summary>
    private static List<SelectableDynamicPropertyBase<byte>> GetAvailableSelections(int parameterId, UiControl uiControl)
    {
        var availableSelections = new List<SelectableDynamicPropertyBase<byte>>();

        foreach (var collectionItem in uiControl.CollectionConfiguration.CollectionItems.Where(x => x.Visible))
        {
            availableSelections.Add(new SelectableDynamicPropertyBase<byte>(uiControl.CollectionConfiguration.Name, collectionItem.Text)
            {
                PropertyId = parameterId.ToString(CultureInfo.InvariantCulture),
                Value = (byte)TypeConverter.Convert(typeof(byte), collectionItem.Value)
            });
        }

        return availableSelections;
    }
}
