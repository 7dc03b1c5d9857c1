/*
 * Non-generic base that lets callers hold a dynamic property of any T behind one type. It declares
 * the value operations that DynamicPropertyBase<T> implements and keeps a change-notifying Id and
 * Converter.
 */
using System;
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Helpers.Types;
using WPF.Base;

namespace FMB.Core.Factory.DynamicProperties;

public abstract class DynamicPropertyBase : Model
{
    private IConfigurationConverter _converter;
    private int _id;

    public abstract bool WasModified { get; }
    public abstract void AddDependency(Action<object> dependency);
    public abstract object GetValue();
    public abstract void ResetToDefault();
    public abstract void ResetToDefault(object defaultValue);
    public abstract void Commit();
    public abstract void CommitValue(object value);
    public abstract void UpdateValue(object value);

    public int Id
    {
        get => _id;
        set => SetProperty(ref _id, value);
    }

    /// <summary>
    /// DynamicPropertyBase&lt;T&gt; sets this to its own DefaultConverter at construction.
    /// </summary>
    public IConfigurationConverter Converter
    {
        get => _converter;
        set => SetProperty(ref _converter, value);
    }
}
