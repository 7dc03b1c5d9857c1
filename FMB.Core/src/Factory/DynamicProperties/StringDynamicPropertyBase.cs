/*
 * String dynamic property whose single validation rule truncates any value longer than MaxLength,
 * and the rule applies to Value, DefaultValue and OldValue alike. The constructor converts the
 * key, the length limits and the default text, then sets all three values from that default.
 */
using System;
using System.Globalization;
using FMB.Core.Localization;
using FMB.Core.Helpers.Types;
using ResourcesLibrary;

namespace FMB.Core.Factory.DynamicProperties;

public abstract class StringDynamicPropertyBase : DynamicPropertyBase<string>, ILocalizable
{
    private int _maxLength;
    private int _minLength;
    private string _text;

    private StringDynamicPropertyBase()
    {
        // With MaxLength 5, "abcdefgh" becomes "abcde"; null and empty strings pass unchanged, and
        // this rule does not check MinLength.
        ValidationRules.Add(new PropertyValidationRule<string>(
            v => !string.IsNullOrEmpty(v) && v.Length > MaxLength,
            v => v[..MaxLength]));
    }

    protected StringDynamicPropertyBase(
        string localizationKey, 
        object defaultValue,
        object minLength,
        object maxLength)
        : this()
    {
        LocalizationKey = localizationKey;
        Text = Translator.Translate(localizationKey);
        MinLength = (int) TypeConverter.Convert(typeof(int), minLength);
        // Set before the values so truncation uses the configured limit rather than 0, which would
        // cut every text to empty.
        MaxLength = (int) TypeConverter.Convert(typeof(int), maxLength);
        Value = (string)TypeConverter.Convert(typeof(string), defaultValue);
        DefaultValue = (string)TypeConverter.Convert(typeof(string), defaultValue);
        // With a non-null default, setting OldValue too makes WasModified false until Value
        // changes.
        OldValue = (string)TypeConverter.Convert(typeof(string), defaultValue);
    }

    public int MinLength
    {
        get => _minLength;
        set => SetProperty(ref _minLength, value);
    }

    public int MaxLength
    {
        get => _maxLength;
        set => SetProperty(ref _maxLength, value);
    }

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    public virtual string PropertyId => Id.ToString(CultureInfo.InvariantCulture);
    public virtual string LocalizationKey { get; }

    public virtual object[] Params => new object[] { MinLength, MaxLength, DefaultValue };
}
