/*
 * A radio-button style selector whose permitted byte values come from a bit mask string rather
 * than from the listed choices. Setting Mask converts the string to bytes and adds one allowed
 * value per set bit. Create fills in the visible choices, the bound vault property and the layout
 * from the UI control.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using Configuration.Generator.Conventions;
using Configuration.Generator.Shared.XmlModels;
using FMB.Core.Factory;
using FMB.Core.Factory.DynamicProperties;
using FMB.Core.Helpers;
using FMB.Core.Helpers.Types;
using FMB.Core.Localization;
using ResourcesLibrary;

namespace FMB.WpfCore.Controls;

/// <summary>
///     Hosts the state of switch masked control
/// </summary>
public class StateSwitchMaskedControl : CollectionControlBase<byte>, ILocalizable
{
    private int _buttonsInRow;
    private Thickness _margin;
    private string _mask;
    private string _text;

    public StateSwitchMaskedControl()
    {
        ButtonsInRow = 2;
    }

    public Thickness Margin
    {
        get => _margin;
        set => SetProperty(ref _margin, value);
    }

    public int ButtonsInRow
    {
        get => _buttonsInRow;
        set => SetProperty(ref _buttonsInRow, value);
    }

    public string Mask
    {
        get => _mask;
        // The callback passed to SetProperty works on a local copy. An odd-length string gets a
        // "0" inserted before its last character, so "123" becomes "1203".
        set => SetProperty(ref _mask, value, () =>
        {
            var mask = _mask;

            if (mask.Length % 2 > 0)
            {
                mask = mask.Insert(mask.Length - 1, "0");
            }

            // A mask of "00" adds no allowed values.
            if (string.Equals(mask, "00", StringComparison.Ordinal))
            {
                return;
            }

            var mask1 = mask.StringToByteArray();

            // On little-endian machines the byte order is reversed, so the last byte of the
            // converted array feeds BitArray first.
            if (BitConverter.IsLittleEndian)
            {
                mask1 = mask1.Reverse().ToArray();
            }

            // BitArray lists the lowest bit of each byte first, so the set bit at position i
            // allows the value i. A single byte 0x05 has bits 0 and 2 set, so it allows 0 and 2.
            var bits = new BitArray(mask1);
            var bitsInt = bits.Cast<bool>().Select(bit => bit ? 1 : 0).ToArray();
            var byteValue = (byte)0;

            foreach (var bit in bitsInt)
            {
                if (bit == 1)
                {
                    AddAllowedValue(byteValue);
                }

                byteValue++;
            }
        });
    }

    public override ControlType ControlType => ControlType.StateSwitchMasked;

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public string PropertyId => Property.Id.ToString(CultureInfo.InvariantCulture);
    public string LocalizationKey { get; private set; }
    /// <summary>
    /// Returns null, not an empty array.
    /// </summary>
    public object[] Params => null;

    /// <summary>
    ///     Create StateSwitchMasked control using uiControl parameters. If uiControl related to table, collection item count
    ///     sets as button on row count.
    /// </summary>
    /// <param name="uiControl"></param>
    /// <param name="isTableControl"></param>
    /// <returns>StateSwitchMaskedControl</returns>
    public static StateSwitchMaskedControl Create(UiControl uiControl, bool isTableControl = false)
    {
        var maskedControl = new StateSwitchMaskedControl
        {
            LocalizationKey = uiControl.Label,
            Text = Translator.Translate(uiControl.Label),
            Mask = uiControl.CollectionConfiguration.Mask,
            ValidationRule = uiControl.Validate,
            Disabled = uiControl.Disabled,
            ReadOnly = uiControl.ReadOnly,
            Property = PropertyVault.Default.GenerateProperty(uiControl),
            LabelControl = LabelControl.Create(uiControl),
            Margin = new Thickness(0, 0, uiControl.RightMargin, 0),
            ValueOnDisabled = uiControl.ValueOnDisabled
        };

        // Row size starts at 2 from the constructor, then takes a positive configured value, and
        // for tables takes the count of all configured items and also hides the label.
        if (uiControl.ButtonsInRow > 0)
        {
            maskedControl.ButtonsInRow = uiControl.ButtonsInRow;
        }

        if (isTableControl)
        {
            maskedControl.ButtonsInRow = uiControl.CollectionConfiguration.CollectionItems.Count;
            maskedControl.LabelControl.Visibility = Visibility.Collapsed;
        }

        // Only visible choices become buttons; each keeps its enable and clear-on-disable
        // settings, but no visibility dependencies.
        foreach (var item in uiControl.CollectionConfiguration.CollectionItems.Where(x => x.Visible))
        {
            maskedControl.Collection.Add(new SelectableDynamicPropertyBase<byte>(uiControl.CollectionConfiguration.Name, item.Text)
            {
                PropertyId = uiControl.ParameterId.ToString(CultureInfo.InvariantCulture),
                Value = (byte)TypeConverter.Convert(typeof(byte), item.Value),
                EnableDependOn = item.EnableDependOn,
                ClearOnDisable = item.ClearOnDisable
            });
        }

        return maskedControl;
    }
}
