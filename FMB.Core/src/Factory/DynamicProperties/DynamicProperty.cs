/*
 * Generic core of a configurable property: a current Value, a DefaultValue and an OldValue of type
 * T, where OldValue is the committed value. Each is written through ValidationRules, and the first
 * rule whose Predicate matches replaces the incoming value. Writes to Value and OldValue that pass
 * every rule first go to each Dependencies callback. Incoming objects reach T through
 * TypeConverter and then Converter.ConvertTo, and GetValue maps back with ConvertBack.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers.Types;
using WPF.Base;

namespace FMB.Core.Factory.DynamicProperties;

public abstract partial class DynamicPropertyBase<T> : DynamicPropertyBase,
    IEquatable<DynamicPropertyBase<T>>
{
    private readonly IConfigurationConverter _defaultConverter = new DefaultConverter();
    private T _defaultValue;
    private bool _isReadOnly;
    private T _oldValue;
    private T _value;

    protected DynamicPropertyBase()
    {
        ValidationRules = new ObservableCollection<PropertyValidationRule<T>>();
        Dependencies = new ObservableCollection<Action<object>>();
        Converter = _defaultConverter;
    }

    public ObservableCollection<PropertyValidationRule<T>> ValidationRules { get; }
    public ObservableCollection<Action<object>> Dependencies { get; }

    public T Value
    {
        get => _value;
        set
        {
            foreach (var rule in ValidationRules)
            {
                if (!rule.Predicate(value)) continue;

                // Only the first matching rule applies, and a corrected value is stored without
                // calling Dependencies; for example, a max rule of 100 turns 120 into 100.
                SetProperty(ref _value, rule.ValidValueCallback(value));
                return;
            }

            // Dependencies run before the value is stored, so reading Value inside them still
            // yields the previous one.
            foreach (var dependency in Dependencies) dependency(value);

            SetProperty(ref _value, value);
        }
    }

    public T DefaultValue
    {
        get => _defaultValue;
        set
        {
            foreach (var rule in ValidationRules)
            {
                if (!rule.Predicate(value)) continue;

                SetProperty(ref _defaultValue, rule.ValidValueCallback(value));
                return;
            }

            SetProperty(ref _defaultValue, value);
        }
    }

    public T OldValue
    {
        get => _oldValue;
        set
        {
            foreach (var rule in ValidationRules)
            {
                if (!rule.Predicate(value)) continue;

                SetProperty(ref _oldValue, rule.ValidValueCallback(value));
                return;
            }

            foreach (var dependency in Dependencies) dependency(value);

            SetProperty(ref _oldValue, value);
        }
    }

    public bool IsReadonly
    {
        get => _isReadOnly;
        set => SetProperty(ref _isReadOnly, value);
    }

    /// <summary>
    /// Calls Equals on Value, so Value must not be null when T is a reference type.
    /// </summary>
    public override bool WasModified => !Value.Equals(OldValue);

    public override void AddDependency(Action<object> dependency)
        => Dependencies.Add(dependency);

    public override void ResetToDefault()
    {
        if (IsReadonly) return;

        Value = (T)Converter.ConvertTo(DefaultValue);
        OnPropertyChanged();
    }

    public override void ResetToDefault(object? defaultValue)
    {
        // DefaultValue changes even on a read-only property; the ResetToDefault that follows then
        // leaves Value untouched.
        DefaultValue = (T)TypeConverter.Convert(typeof(T), defaultValue);
        ResetToDefault();
    }

    public override object GetValue() =>
        Converter.ConvertBack(Value);

    public override void UpdateValue(object? value)
    {
        if (IsReadonly) return;

        var correctValueType = (T)TypeConverter.Convert(typeof(T), value);

        Value = (T)Converter.ConvertTo(correctValueType);
    }

    /// <summary>
    /// Goes through OldValue's rules and Dependencies, so committing can fire the dependency
    /// callbacks again.
    /// </summary>
    public override void Commit() => OldValue = Value;

    public override void CommitValue(object value)
    {
        var correctValueType = (T)TypeConverter.Convert(typeof(T), value);
        var converted = (T)Converter.ConvertTo(correctValueType);

        // Dependencies run for both assignments, and unlike UpdateValue this ignores IsReadonly.
        Value = converted;
        OldValue = converted;
    }
}

/// <summary>
/// Predicate returns true for a value that must be corrected, and ValidValueCallback gives the
/// replacement to store.
/// </summary>
public class PropertyValidationRule<T>
{
    public PropertyValidationRule(Predicate<T> predicate, Func<T, T> validValueCallback)
    {
        Predicate = predicate;
        ValidValueCallback = validValueCallback;
    }

    public Predicate<T> Predicate { get; }

    public Func<T, T> ValidValueCallback { get; }
}
