/*
 * Builds a combo-box view model whose options are int-valued selectable properties, taken from a
 * UI control description. Each of the three Create factories sets the label key, translated text,
 * validation rule, disabled and read-only flags, a generated property and a label control. It then
 * fills Collection from the control's collection configuration, from IO infos, or through a
 * messenger subscription keyed by the list configuration's start id. The constructor watches
 * Collection so that every added or removed option's value goes through AddAllowedValue or
 * RemoveAllowedValue. Selection changes from the view reach subscribers of SelectionChanged
 * through HandleSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using Configuration.Generator.Shared.XmlModels.Enums;
using FMB.Core;
using FMB.Core.Converters;
using FMB.Core.EventMessenger;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers.Types;
using FMB.Core.Localization;
using FMB.WpfCore.Converters;
using static ResourcesLibrary.Translator;
using ComboBoxItem = Configuration.Generator.Shared.XmlModels.CollectionItem;

namespace FMB.WpfCore.Controls;

public class ComboBoxControl : CollectionControlBase<int>, ILocalizable
{
    private string _text;

    public ComboBoxControl()
    {
        // Hooked in the constructor, before any factory runs, so that the options the Create
        // methods add are also registered as allowed values; without it, those values would never
        // reach AddAllowedValue.
        Collection.CollectionChanged += Collection_CollectionChanged;
    }

    public event Action<object, SelectionChangedEventArgs> SelectionChanged;

    public override ControlType ControlType => ControlType.ComboBox;

    public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);

    public string LocalizationKey { get; private set; }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public object[] Params { get; } = Array.Empty<object>();

    private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only Add and Remove touch the allowed values; Replace, Move and Reset fall through with
        // no call, so clearing the collection leaves the allowed values unchanged.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
            {
                foreach (var item in e.NewItems)
                {
                    // The cast requires every item to be a SelectableDynamicPropertyBase<int>; an
                    // item of any other type throws InvalidCastException here.
                    var vItem = (SelectableDynamicPropertyBase<int>)item;
                    AddAllowedValue(vItem.Value);
                }

                break;
            }
            case NotifyCollectionChangedAction.Remove:
            {
                foreach (var item in e.OldItems)
                {
                    var vItem = (SelectableDynamicPropertyBase<int>)item;
                    RemoveAllowedValue(vItem.Value);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Adds the visible collection items first, converting each Value to int through TypeConverter,
    /// then one option per IO info, labelled by info.Label with info.ParameterId as its value. For
    /// example, two visible items and three infos give five options in that order; a null ioInfos
    /// only skips the second step.
    /// </summary>
    public static ComboBoxControl Create(UiControl uiControl, List<IoInfo> ioInfos)
    {
        var control = new ComboBoxControl
        {
            LocalizationKey = uiControl.Label,
            Text = Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(uiControl),
            LabelControl = LabelControl.Create(uiControl)
        };

        if (uiControl.CollectionConfiguration != null)
        {
            foreach (var collectionItem in uiControl.CollectionConfiguration.CollectionItems
                         .Where(x => x.Visible))
            {
                control.Collection.Add(
                    new SelectableDynamicPropertyBase<int>(
                        uiControl.CollectionConfiguration.Name,
                        collectionItem.Text)
                    {
                        PropertyId = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                        Value = (int)TypeConverter.Convert(typeof(int), collectionItem.Value)
                    });
            }
        }

        if (uiControl.ListConfiguration != null)
        {
            // Binds the control's Collection to messenger messages under the list configuration's
            // StartId, with no value converter, unlike the parameterId overload.
            Messenger.Instance.Subscribe(control, x => x.Collection, uiControl.ListConfiguration.StartId);
        }

        if (ioInfos != null)
        {
            foreach (var info in ioInfos)
            {
                control.Collection.Add(
                    new SelectableDynamicPropertyBase<int>(info.Label)
                    {
                        PropertyId = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                        Value = (int)TypeConverter.Convert(typeof(int), info.ParameterId)
                    });
            }
        }

        return control;
    }

    /// <summary>
    /// Filters items by audience through ItemCanBeAdded instead of Visible alone, passes groupName
    /// to property generation, assigns collectionItem.Value without conversion and takes no IO
    /// infos.
    /// </summary>
    public static ComboBoxControl Create(UiControl uiControl,
        string groupName = "",
        VisibleFor visibility = VisibleFor.Both)
    {
        var control = new ComboBoxControl
        {
            LocalizationKey = uiControl.Label,
            Text = Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(uiControl, groupName),
            LabelControl = LabelControl.Create(uiControl)
        };

        if (uiControl.CollectionConfiguration != null)
        {
            foreach (var collectionItem in uiControl.CollectionConfiguration.CollectionItems.Where(x => ItemCanBeAdded(x, visibility)))
            {
                control.Collection.Add(
                    new SelectableDynamicPropertyBase<int>(
                        uiControl.CollectionConfiguration.Name,
                        collectionItem.Text)
                    {
                        PropertyId = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                        Value = collectionItem.Value
                    });
            }
        }

        if (uiControl.ListConfiguration != null)
        {
            Messenger.Instance.Subscribe(control, x => x.Collection, uiControl.ListConfiguration.StartId);
        }

        return control;
    }

    /// <summary>
    /// Uses the given parameterId both to generate the property and as every option's PropertyId,
    /// in place of uiControl.ParameterId.
    /// </summary>
    public static ComboBoxControl Create(int parameterId,  UiControl uiControl, object defaultValue)
    {
        var control = new ComboBoxControl
        {
            LocalizationKey = uiControl.Label,
            Text = Translate(uiControl.Label),
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(parameterId, uiControl, defaultValue),
            LabelControl = LabelControl.Create(uiControl)
        };

        if (uiControl.CollectionConfiguration != null)
        {
            foreach (var collectionItem in uiControl.CollectionConfiguration.CollectionItems
                         .Where(x => x.Visible))
            {
                control.Collection.Add(
                    new SelectableDynamicPropertyBase<int>(
                        uiControl.CollectionConfiguration.Name,
                        collectionItem.Text)
                    {
                        PropertyId = parameterId.ToString(CultureInfo.InvariantCulture),

                        Value = (int)TypeConverter.Convert(typeof(int), collectionItem.Value)
                    });
            }
        }
        
        if (uiControl.ListConfiguration != null)
        {
            // ComboBoxItemsSourceConverter is given here so that values arriving under StartId are
            // converted before they are assigned to Collection.
            Messenger.Instance.Subscribe(targetProperty:  control, 
                propertyName: x => x.Collection,
                lookupKey: uiControl.ListConfiguration.StartId,
                valueConverter: new ComboBoxItemsSourceConverter(),
                valueConverterParameter: null);
        }

        return control;
    }
    
    
    public void HandleSelectionChanged(object sender, SelectionChangedEventArgs args)
    {
        // Passes the view's sender and args on unchanged; with no subscribers, nothing happens.
        SelectionChanged?.Invoke(sender, args);
    }

    /// <summary>
    /// Migh be useful for dynamic visibility of combobox items based on something.
    /// </summary>
    private static bool ItemCanBeAdded(ComboBoxItem item, VisibleFor filter)
    {
        // A hidden item is always dropped. An item marked Both is always kept, and a Both filter
        // keeps every visible item. Otherwise the item is kept only when its VisibleFor equals the
        // filter, so an item for one audience is dropped under a different single-audience filter.
        if (item.Visible == false)
            return false;

        if (item.VisibleFor == VisibleFor.Both)
            return true;
        else if (filter == VisibleFor.Both)
            return true;

        return item.VisibleFor == filter;
    }
}
