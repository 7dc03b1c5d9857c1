/*
 * Numeric dynamic property that keeps Value and DefaultValue between MinValue and MaxValue. Two
 * validation rules replace a value below the minimum with the minimum and a value above the
 * maximum with the maximum. The constructors set the bounds before the values, so the rules clamp
 * against the configured range. The object-taking constructor maps decimal sentinel bounds to the
 * limits of T, which are read by reflection.
 */
using System;
using System.Globalization;
using FMB.Core.Localization;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers.Types;
using ResourcesLibrary;

namespace FMB.Core.Factory.DynamicProperties;

public abstract class NumericDynamicPropertyBase<T> : DynamicPropertyBase<T>, ILocalizable
    where T : IComparable
{
    private T _fontSize;
    private T _increment;
    private T _maxValue;
    private T _minValue;
    private string _text;

    /// <summary>
    /// Read once per closed type; a T without public static MaxValue and MinValue fields makes type
    /// initialization fail.
    /// </summary>
    public static readonly T GenericMaxValue = ReadStaticField("MaxValue");
    public static readonly T GenericMinValue = ReadStaticField("MinValue");

    protected NumericDynamicPropertyBase()
    {
        // The lambdas read the fields at each write, so a later MinValue or MaxValue change
        // governs the next write but does not re-clamp the stored value.
        ValidationRules.Add(
            new PropertyValidationRule<T>(v => v.CompareTo(_minValue) < 0, _ => _minValue));
        ValidationRules.Add(
            new PropertyValidationRule<T>(v => v.CompareTo(_maxValue) > 0, _ => _maxValue));
    }

    protected NumericDynamicPropertyBase(string localizationKey,
        object value,
        object increament,
        object minValue,
        object maxValue,
        object fontSize)
        : this()
    {
        LocalizationKey = localizationKey;
        Text = Translator.Translate(localizationKey);
        Increment = (T)TypeConverter.Convert(typeof(T), increament);
        // The (decimal) unbox needs minValue to be a boxed decimal; decimal.MinValue means no
        // lower bound and becomes, for example, int.MinValue when T is int.
        MinValue = (T)TypeConverter.Convert(typeof(T),
            (decimal)minValue == decimal.MinValue ? GenericMinValue : minValue);
        MaxValue = (T)TypeConverter.Convert(typeof(T),
            (decimal)maxValue == decimal.MaxValue ? GenericMaxValue : maxValue);
        // Set after the bounds: had MaxValue still been default(T), which is 0, a value of 5 would
        // clamp to 0. OldValue is not set here and stays default(T).
        Value = (T)TypeConverter.Convert(typeof(T), value);
        DefaultValue = (T)TypeConverter.Convert(typeof(T), value);
        FontSize = (T)TypeConverter.Convert(typeof(T), fontSize);
    }

    protected NumericDynamicPropertyBase(string localizationKey,
        T value,
        T increament,
        T minValue,
        T maxValue,
        T fontSize)
        : this()
    {
        LocalizationKey = localizationKey;
        Text = Translator.Translate(localizationKey);
        Increment = increament;
        MinValue = minValue;
        MaxValue = maxValue;
        Value = value;
        DefaultValue = value;
        FontSize = fontSize;
    }

    public T Increment
    {
        get => _increment;
        set => SetProperty(ref _increment, value);
    }

    public T MinValue
    {
        get => _minValue;
        set => SetProperty(ref _minValue, value);
    }

    public T MaxValue
    {
        get => _maxValue;
        set => SetProperty(ref _maxValue, value);
    }

    public T FontSize
    {
        get => _fontSize;
        set => SetProperty(ref _fontSize, value);
    }

    public virtual string PropertyId => Id.ToString(CultureInfo.InvariantCulture);
    public virtual string LocalizationKey { get; }

    public virtual object[] Params => new object[] { MinValue, MaxValue, DefaultValue };

    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    private static T ReadStaticField(string name)
    {
        var field = typeof(T).GetField(name, System.Reflection.BindingFlags.Static |
                                             System.Reflection.BindingFlags.Public);

        if (field == null) throw new InvalidOperationException(
            "Invalid type argument for NumericUpDown<T>: " + typeof(T).Name);

        return (T)field.GetValue(null);
    }
}
