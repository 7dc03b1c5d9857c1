/*
 * PropertyVault keeps one dynamic property per parameter id in a Hashtable, and most callers reach
 * it through the lazily created Default instance. GenerateProperty builds each property from a
 * UiControl by its type name, stores it, registers it with the messenger and queues min/max limit
 * actions; those actions are attached once the property that supplies the limit has been stored.
 * AssignRules and SetDinRules link properties that are already stored, so properties must be
 * generated before rules are assigned. Device reads commit values and set a flag, and after that
 * ResolveChanges reports only later edits; SetProperties applies imported values as edits.
 * Single-id helpers look properties up by id, and only GetProperty and GetPropertyValue report a
 * missing id as a failure.
 */
using System.Collections;
using System.Globalization;
using System.Linq.Expressions;

using Configurator.Shared.Functional;

using Configuration.Generator.Shared.XmlModels;

using FMB.Core.EventMessenger;
using FMB.Core.Factory.DynamicProperties;
using FMB.Portation;

using NLog;

using SerialPortWrapper;

namespace FMB.Core.Factory;

/// <summary>
/// Properties are keyed by their int parameter id. A missing key reads as null from the Hashtable,
/// and the is/as checks throughout the class treat that null, or any stored value that is not a
/// DynamicPropertyBase, as absent.
/// </summary>
public sealed class PropertyVault
{
    /// <summary>
    /// Backing field for Default. It stays null until the first read of Default.
    /// </summary>
    private static PropertyVault? _default;
    /// <summary>
    /// Limit actions waiting for their supplier property, keyed by the supplier's id.
    /// AddPendingDependency combines several actions for one supplier into a single multicast
    /// delegate.
    /// </summary>
    private readonly Dictionary<int, Action<object>> _dependencies;
    /// <summary>
    /// This is resolved in the constructor, so an IRuleDependencyCreator must be registered with
    /// ResourceLocator before any vault, including Default, is created.
    /// </summary>
    private readonly IRuleDependencyCreator _ruleDependencyCreator;
    /// <summary>
    /// False after construction and after Clear. UpdateVault and UpdatePropertyVaultWithNewValues
    /// set it, and ResolveChanges reads it to choose between reporting every value and reporting
    /// only modified ones.
    /// </summary>
    private bool _loadedFromDevice;
    /// <summary>
    /// Used to log each value that ResolveChanges reports.
    /// </summary>
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Guards only the creation of _default. No other member takes this lock.
    /// </summary>
    private static readonly object Lock = new object();
    /// <summary>
    /// The keys are boxed ints, so lookups with an int id find entries that were added with an int
    /// id.
    /// </summary>
    public Hashtable DynamicProperties { get; } = new Hashtable();

    public PropertyVault()
    {
        _dependencies = new Dictionary<int, Action<object>>();
        _ruleDependencyCreator = ResourceLocator.GetInstance<IRuleDependencyCreator>();
    }

    public static PropertyVault Default
    {
        get
        {
            // Double-checked locking: the lock is taken only while no instance exists yet, and the
            // second check stops two threads from each creating one.
            if (_default is not null)
            {
                return _default;
            }

            lock (Lock)
            {
                if (_default == null)
                {
                    _default = new PropertyVault();
                }
            }

            return _default;
        }
    }

    /// <summary>
    /// Clearing also resets the device-load flag, so the next ResolveChanges again returns every
    /// value.
    /// </summary>
    public void Clear()
    {
        DynamicProperties.Clear();
        // _dependencies is left as it is, so limit actions still waiting for a supplier survive a
        // Clear and are attached if that id is generated again.
        _loadedFromDevice = false;
    }

    /// <summary>
    /// Unlike GenerateProperty, this stores the property without registering it with the messenger
    /// and without queuing limit actions.
    /// </summary>
    public void Add(DynamicPropertyBase property)
    {
        // The Hashtable indexer yields null for a missing key, so this only skips ids that are
        // already stored. A duplicate add is ignored instead of throwing.
        if (DynamicProperties[property.Id] is DynamicPropertyBase)
        {
            return;
        }

        DynamicProperties.Add(property.Id, property);
    }

    /// <summary>
    /// Actions go in two directions. For WhenMoreThan and WhenLessThan the action is built from the
    /// bound property and attached to the rule's target. For Dependencies it is built with the
    /// rule's target and attached to each dependence property.
    /// </summary>
    public void AssignRules(IEnumerable<PropertyRule>? rules)
    {
        if (rules is null)
        {
            return;
        }

        foreach (PropertyRule rule in rules)
        {
            // A rule is skipped when its target id is unknown. WhenMoreThan and WhenLessThan name
            // the ids of the bound properties, and 0 means no such bound.
            if (DynamicProperties[rule.ForParameterId] is not DynamicPropertyBase ruleProperty)
            {
                continue;
            }

            if (rule.WhenMoreThan > 0)
            {
                if (DynamicProperties[rule.WhenMoreThan] is DynamicPropertyBase property)
                {
                    // If the bound id is not stored, this limit is skipped silently and the rest
                    // of the rule is still processed.
                    Action<object> act = _ruleDependencyCreator.CreateFromMoreThan(property);
                    ruleProperty.AddDependency(act);
                }
            }

            if (rule.WhenLessThan > 0)
            {
                if (DynamicProperties[rule.WhenLessThan] is DynamicPropertyBase property)
                {
                    Action<object> act = _ruleDependencyCreator.CreateFromLessThan(property);
                    ruleProperty.AddDependency(act);
                }
            }

            // Each dependence whose id is not stored is skipped, so a rule can end up with only
            // some of its links.
            foreach (RuleDependence dependence in rule.Dependencies)
            {
                if (DynamicProperties[dependence.ParameterId] is not DynamicPropertyBase property)
                {
                    continue;
                }

                // A rule with a WhenSum expression takes precedence over WhenValue.
                Action<object> act = AssignRuleBytype(rule, ruleProperty, dependence);
                property.AddDependency(act);
            }
        }
    }

    /// <summary>
    /// A WhenSum that is null or empty falls back to WhenValue.
    /// </summary>
    private Action<object> AssignRuleBytype(PropertyRule rule, DynamicPropertyBase ruleProperty, RuleDependence dependence)
    {
        if (!string.IsNullOrEmpty(rule.WhenSum))
        {
            return _ruleDependencyCreator.CreateFromSum(rule.WhenSum, dependence, ruleProperty);
        }

        return _ruleDependencyCreator.CreateFromValue(rule.WhenValue, dependence, ruleProperty);
    }

    /// <summary>
    /// ButtonValues is a comma-separated list of ids. ParameterValues holds one semicolon-separated
    /// group per id, and each group is comma-separated. For example, ButtonValues "10,11" with
    /// ParameterValues "1,2;3" gives rules for 10 with values "1" and "2", each linked to 11 with
    /// Value "3", and a rule for 11 with value "3" linked to 10 with Value "1,2".
    /// </summary>
    public void SetDinRules(IEnumerable<DinSet>? dinSetRules)
    {
        if (dinSetRules is null)
        {
            return;
        }

        foreach (DinSet? dinSet in dinSetRules)
        {
            string[] parameterIds = dinSet.ButtonValues.Split(',');
            // With fewer groups than ids, the indexing below throws IndexOutOfRangeException. Any
            // id that is not numeric makes int.Parse throw FormatException. Either exception
            // leaves the method with the links made so far still in place.
            string[] parameterValues = dinSet.ParameterValues.Split(';');

            for (int parameterIndex = 0 ; parameterIndex < parameterIds.Length ; parameterIndex++)
            {
                string[] parameterValuesSet = parameterValues[parameterIndex].Split(',');
                foreach (string value in parameterValuesSet)
                {
                    // A new rule is built for each single value in this id's group. The rule
                    // itself is never stored; only the actions created from it are kept.
                    PropertyRule newRule = new PropertyRule
                    {
                        ForParameterId = int.Parse(parameterIds[parameterIndex]),
                        WhenValue = value,
                        Message = dinSet.Message
                    };

                    for (int returnIndex = 0 ; returnIndex < parameterIds.Length ; returnIndex++)
                    {
                        // An id is never linked to itself. The comparison is between the id
                        // strings as written.
                        if (parameterIds[parameterIndex] == parameterIds[returnIndex])
                        {
                            continue;
                        }

                        List<RuleDependence> dependencies = new List<RuleDependence>
                        {
                            new RuleDependence
                            {
                                // Value is the other id's whole group string, not a single value,
                                // so in the example above the link back to 10 carries "1,2".
                                ParameterId = int.Parse(parameterIds[returnIndex]), Value = parameterValues[returnIndex], Message = dinSet.Message, YesActions = dinSet.YesActions
                            }
                        };

                        if (newRule.Dependencies is null)
                            newRule.Dependencies = dependencies;
                        else
                            newRule.Dependencies.AddRange(dependencies);
                    }

                    // If the rule's target is not stored, every link for this value is dropped.
                    var property = DynamicProperties[newRule.ForParameterId] as DynamicPropertyBase;

                    if (property is null)
                    {
                        continue;
                    }

                    foreach (RuleDependence dependecy in newRule.Dependencies)
                    {
                        if (DynamicProperties[dependecy.ParameterId] is not DynamicPropertyBase dependencyProperty)
                        {
                            continue;
                        }

                        // This is the same CreateFromValue path that AssignRules uses for rules
                        // without WhenSum. Each other id's property receives an action that
                        // carries this value and the rule's target.
                        Action<object> addParentConnectionValue = _ruleDependencyCreator.CreateFromValue(newRule.WhenValue, dependecy, property);

                        dependencyProperty.AddDependency(addParentConnectionValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This discards limit rules whose supplier property was never built.
    /// </summary>
    public void ClearDependenciesList()
    {
        _dependencies.Clear();
    }

    /// <summary>
    /// For example, two controls that both have MinId 5 leave one delegate under key 5 that runs
    /// both limit actions in the order they were added.
    /// </summary>
    private void AddPendingDependency(int supplierId, Action<object> dependency)
    {
        _dependencies[supplierId] = _dependencies.TryGetValue(supplierId, out Action<object>? existing)
            ? existing + dependency
            : dependency;
    }

    /// <summary>
    /// Each handler stores the property before queuing its limit actions. Because the finally block
    /// then runs in the same call, an action whose supplier is already stored, or is this same id,
    /// is attached before the caller receives the property.
    /// </summary>
    public DynamicPropertyBase? GenerateProperty(UiControl uiControl, string parameterGroupName = "")
    {
        // An already-built property is returned as is, so each id is built once and its
        // registrations are made once.
        if (DynamicProperties[uiControl.ParameterId] is DynamicPropertyBase dynamicProperty)
        {
            return dynamicProperty;
        }

        try
        {
            DynamicPropertyBase? prop;

            // The type names are matched case-insensitively. An unknown type gives null, and
            // nothing is stored.
            switch (uiControl.ParameterType.ToLower(CultureInfo.InvariantCulture))
            {
                case "object":
                    prop = HandleObjectDynamicPropertyGeneration(uiControl);
                    break;
                case "string":
                case "mac":
                case "pin":
                case "lls":
                    prop = HandleStringDynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "byte":
                    prop = HandleByteDynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "int16":
                    prop = HandleInt16DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "uint16":
                    prop = HandleUInt16DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "int32":
                    prop = HandleInt32DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "uint32":
                    prop = HandleUInt32DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "int64":
                // A bitmask is held as a signed 64-bit property.
                case "bitmask":
                    prop = HandleInt64DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "uint64":
                    prop = HandleUInt64DynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "float":
                    prop = HandleFloatDynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                case "double":
                    prop = HandleDoubleDynamicPropertyGeneration(uiControl, parameterGroupName);
                    break;
                default:
                    prop = null;
                    break;
            }
            return prop;
        }
        finally
        {
            // Pending limit rules wait in _dependencies, keyed by the id of the property that
            // supplies the limit. They are attached once that property exists and stay pending
            // until then. Running this in finally means a call for any control, even one that
            // returns early or throws, still flushes whatever has become attachable.
            List<int> removeKeys = new List<int>();
            // Keys are collected and removed after the loop because removing from a Dictionary
            // while enumerating it throws.
            foreach (KeyValuePair<int, Action<object>> dependency in _dependencies)
            {
                if (DynamicProperties[dependency.Key] is DynamicPropertyBase property)
                {
                    property.AddDependency(dependency.Value);
                    removeKeys.Add(dependency.Key);
                }
            }
            foreach (int removeKey in removeKeys)
            {
                _dependencies.Remove(removeKey);
            }
        }
    }

    /// <summary>
    /// This overwrites ParameterId on the caller's UiControl. If the id was already generated, the
    /// existing property is returned by the first overload but still goes through the reset and
    /// commit below, so its current value is replaced by defaultValue.
    /// </summary>
    public DynamicPropertyBase? GenerateProperty(int parameterId, UiControl uiControl, object? defaultValue, string groupName = "")
    {
        uiControl.ParameterId = parameterId;
        DynamicPropertyBase? prop = GenerateProperty(uiControl, groupName);

        if (prop is null)
        {
            return null;
        }

        // When the layout gives its own Default, the caller's defaultValue is ignored. Otherwise
        // the default is set and committed, so it does not count as a modification in
        // ResolveChanges.
        if (!string.IsNullOrEmpty(uiControl.Default))
        {
            return prop;
        }

        prop.ResetToDefault(defaultValue);
        prop.Commit();

        return prop;
    }

    /// <summary>
    /// The result is always Ok. With zero or one entries it is returned as built; otherwise its
    /// entries are copied into a new dictionary in ascending id order, because Hashtable
    /// enumeration order follows hashing rather than insertion.
    /// </summary>
    public Result<Dictionary<int, object?>> ResolveChanges()
    {
        Dictionary<int, object?> values = new Dictionary<int, object?>();
        foreach (DictionaryEntry entry in DynamicProperties)
        {
            if (entry.Value is not DynamicPropertyBase prop)
            {
                continue;
            }
            // Before any device load every stored property is reported, whether edited or not.
            if (_loadedFromDevice && !prop.WasModified)
            {
                continue;
            }
            var value = prop.GetValue();
            Log.Debug($"{prop.Id} changed to {value}");
            values.Add(prop.Id, value);
        }

        if (values.Count > 1)
        {
            Dictionary<int, object?> orderedValues = new();
            foreach (KeyValuePair<int, object?> pair in values.OrderBy(x => x.Key))
            {
                orderedValues.Add(pair.Key, pair.Value);
            }
            return Result.Ok(orderedValues);
        }

        return Result.Ok(values);
    }

    /// <summary>
    /// Ids that are not stored are skipped. The flag is set even when the dictionary is empty or
    /// nothing matched, and the result is always Ok.
    /// </summary>
    public Result UpdateVault(Dictionary<int, object> propertyValues)
    {
        foreach (KeyValuePair<int, object> pair in propertyValues)
        {
            (DynamicProperties[pair.Key] as DynamicPropertyBase)?.CommitValue(pair.Value);
        }
        // Values from the device are committed, so they become the baseline and are not modified.
        _loadedFromDevice = true;
        return Result.Ok();
    }

    /// <summary>
    /// This goes through UpdateValue, not CommitValue, so the value counts as an edit. A missing id
    /// is ignored and the result is still Ok.
    /// </summary>
    public Result UpdateProperty(int key, object value)
    {
        if (DynamicProperties.ContainsKey(key))
        {
            (DynamicProperties[key] as DynamicPropertyBase)?.UpdateValue(value);
        }
        return Result.Ok();
    }

    /// <summary>
    /// A missing id and a stored value of another type both give the same failure message.
    /// </summary>
    public Result<DynamicPropertyBase> GetProperty(int key)
    {
        if (DynamicProperties.ContainsKey(key))
        {
            if (DynamicProperties[key] is DynamicPropertyBase prop)
            {
                return Result.Ok(prop);
            }
        }
        return Result.Fail<DynamicPropertyBase>("Property not available");
    }

    public Result<T> GetPropertyValue<T>(int key)
    {
        // The lookup error text is passed on unchanged.
        Result<DynamicPropertyBase> result = GetProperty(key);
        if (result.IsFailure)
        {
            return Result.Fail<T>(result.Error);
        }
        try
        {
            // The cast needs the exact boxed type, so reading an Int16 property as int fails here.
            return Result.Ok((T)result.Value.GetValue());
        }
        catch
        {
            // Any exception from GetValue or from the cast ends here. For example, a null value
            // read as a value type T fails, while read as a reference type it succeeds as null.
            return Result.Fail<T>("Unable to parse value");
        }
    }

    /// <summary>
    /// ResetToDefault is called with no argument here, unlike GenerateProperty, which passes the
    /// caller's default. A missing id still returns Ok.
    /// </summary>
    public Result ResetProperty(int key)
    {
        if (DynamicProperties.ContainsKey(key))
        {
            (DynamicProperties[key] as DynamicPropertyBase)?.ResetToDefault();
        }
        return Result.Ok();
    }

    /// <summary>
    /// Nothing is awaited except a completed task, so the method finishes synchronously, and the
    /// result is always Ok unless an exception is thrown. A key that Convert.ToInt32 cannot convert
    /// throws during the reset pass, after the earlier keys have already been reset.
    /// </summary>
    public async Task<Result> UpdatePropertyVaultWithNewValues(IEnumerable<ResponseValue> parameters)
    {
        var returnValue = Result.Ok();

        var responseValuesList = parameters.ToList();
        // Every listed property is reset first so a committed value starts from its default.
        // _loadedFromDevice is set afterwards, which makes ResolveChanges report only later edits.
        foreach (ResponseValue pair in responseValuesList)
        {
            (DynamicProperties[Convert.ToInt32(pair.Key)] as DynamicPropertyBase)?.ResetToDefault();
        }
        // First commit pass. The loop that follows commits the same list again, after every listed
        // property already holds its first-pass value.
        foreach (ResponseValue pair in responseValuesList)
        {
            (DynamicProperties[Convert.ToInt32(pair.Key)] as DynamicPropertyBase)?.CommitValue(pair.Value);
        }
        foreach (ResponseValue pair in responseValuesList)
        {
            (DynamicProperties[Convert.ToInt32(pair.Key)] as DynamicPropertyBase)?.CommitValue(pair.Value);
        }
        _loadedFromDevice = true;
        return await Task.FromResult(returnValue);
    }

    /// <summary>
    /// Every stored property is reset, not only the imported ones, so a property missing from the
    /// file ends at its default. _loadedFromDevice is not changed.
    /// </summary>
    public Result SetProperties(ConfigurationPortation portation)
    {
        Result returnValue = Result.Ok();

        // This cast assumes every stored value is a DynamicPropertyBase. Items whose id is unknown
        // are skipped. Values are applied with UpdateValue rather than committed, so imported
        // values count as modified.
        foreach (DynamicPropertyBase prop in DynamicProperties.Values)
        {
            prop.ResetToDefault();
        }
        foreach (ConfigurationPortationItem pair in portation.ConfigurationPortationItems)
        {
            (DynamicProperties[pair.Id] as DynamicPropertyBase)?.UpdateValue(pair.Value);
        }
        // Second pass over the same items, applied after all of them have been set once.
        foreach (ConfigurationPortationItem pair in portation.ConfigurationPortationItems)
        {
            (DynamicProperties[pair.Id] as DynamicPropertyBase)?.UpdateValue(pair.Value);
        }
        ResolveConfigurationExceptions(portation);
        return returnValue;
    }

    private void ResolveConfigurationExceptions(ConfigurationPortation portation)
    {
        // This only applies when the imported file carries 100 but not 138. Then 138 gets a single
        // bit at the position given by 100's value, so a value of 3 gives 1 << 3 = 8. If 100's
        // value is not an integer, nothing is changed.
        if (DynamicProperties[138] is not DynamicPropertyBase prop)
        {
            return;
        }

        ConfigurationPortationItem? item100 = portation.ConfigurationPortationItems.FirstOrDefault(x => x.Id == 100);
        bool has100 = item100 is not null;
        // Only the presence of 138 in the file matters here; its value is not read.
        bool has138 =  portation.ConfigurationPortationItems.FirstOrDefault(x => x.Id == 138) is not null;

        if (has100 && !has138 && int.TryParse(item100.Value, out int value))
        {
            // C# masks an int shift count to its low five bits, so a value of 32 gives 1 and a
            // value of 31 gives int.MinValue.
            int newValue = 1 << value;
            prop.UpdateValue(newValue);
        }
    }

    /// <summary>
    /// Unlike ResolveChanges, this ignores the device-load flag and modification state and does not
    /// sort, so entries come in Hashtable order. The result is always Ok.
    /// </summary>
    public Result<Dictionary<int, object?>> GetCurrentValues()
    {
        Dictionary<int, object?> values = new Dictionary<int, object?>();
        foreach (DictionaryEntry entry in DynamicProperties)
        {
            if (entry.Value is not DynamicPropertyBase prop)
            {
                continue;
            }
            values.Add(prop.Id, prop.GetValue());
        }
        return Result.Ok(values);
    }

    /// <summary>
    /// _loadedFromDevice is left unchanged. OfType also drops any stored value that is not a
    /// DynamicPropertyBase.
    /// </summary>
    public void CommitAll()
    {
        foreach (DynamicPropertyBase? value in DynamicProperties.Values.OfType<DynamicPropertyBase?>())
        {
            // The current value becomes the committed baseline for every property.
            value?.CommitValue(value.GetValue());
        }
    }

    /// <summary>
    /// Object properties take no group name and get no limit actions. Unlike string controls, they
    /// are registered with the messenger unconditionally.
    /// </summary>
    private ObjectDynamicProperty HandleObjectDynamicPropertyGeneration(UiControl uiControl)
    {
        var property = PropertyObjectCreator.CreateObjectDynamicProperty(uiControl);
        DynamicProperties.Add(uiControl.ParameterId, property);
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }
    
    private StringDynamicProperty HandleStringDynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        StringDynamicProperty property = PropertyObjectCreator.CreateStringDynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        // A string control with a List is not registered with the messenger.
        if (string.IsNullOrEmpty(uiControl.List))
        {
            Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        }
        return property;
    }

    private ByteDynamicProperty HandleByteDynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        ByteDynamicProperty property = PropertyObjectCreator.CreateByteDynamicProperty(uiControl, parameterGroupName);
        // The property is stored before AddPendingDependency, so the finally block in
        // GenerateProperty can attach a limit from this property itself or from any supplier
        // already stored.
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            // The effective minimum is the larger of this control's own Min and the value of the
            // property MinId. decimal.MinValue means no own minimum and maps to the type's lowest
            // value. For example, Min 10 with a supplier value of 20 gives a minimum of 20. The
            // casts assume the supplier's value boxes to this same type.
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                // An explicit decimal-to-byte conversion throws OverflowException when Min is
                // outside 0 to 255, and that exception escapes whatever invokes this action.
                byte min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    byte.MinValue : (byte)uiControl.Min;
                property.MinValue = min1 > (byte)min2 ? min1 : (byte)min2;
            });
        }
        if (uiControl.MaxId != 0)
        {
            // The effective maximum is the smaller of this control's own Max and the supplier's
            // value. decimal.MaxValue means no own maximum.
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                byte max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    byte.MaxValue : (byte)uiControl.Max;
                property.MaxValue = max1 < (byte)max2 ? max1 : (byte)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    /// <summary>
    /// Follows the byte handler with short bounds. A Min or Max outside the short range throws
    /// OverflowException when the action runs.
    /// </summary>
    private Int16DynamicProperty HandleInt16DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        Int16DynamicProperty property = PropertyObjectCreator.CreateInt16DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                short min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    short.MinValue : (short)uiControl.Min;
                property.MinValue = min1 > (short)min2 ? min1 : (short)min2;
            });

        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                short max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    short.MaxValue : (short)uiControl.Max;
                property.MaxValue = max1 < (short)max2 ? max1 : (short)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    /// <summary>
    /// Follows the byte handler with ushort bounds, so a negative Min that is not decimal.MinValue
    /// throws OverflowException when the action runs.
    /// </summary>
    private UInt16DynamicProperty HandleUInt16DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        UInt16DynamicProperty property = PropertyObjectCreator.CreateUInt16DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                ushort min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    ushort.MinValue : (ushort)uiControl.Min;
                property.MinValue = min1 > (ushort)min2 ? min1 : (ushort)min2;
            });
        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                ushort max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    ushort.MaxValue : (ushort)uiControl.Max;
                property.MaxValue = max1 < (ushort)max2 ? max1 : (ushort)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    /// <summary>
    /// Follows the byte handler with int bounds. The supplier's value must be a boxed int for the
    /// unboxing cast to succeed.
    /// </summary>
    private Int32DynamicProperty HandleInt32DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        Int32DynamicProperty property = PropertyObjectCreator.CreateInt32DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                int min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    int.MinValue : (int)uiControl.Min;
                property.MinValue = min1 > (int)min2 ? min1 : (int)min2;
            });

        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                int max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    int.MaxValue : (int)uiControl.Max;
                property.MaxValue = max1 < (int)max2 ? max1 : (int)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    /// <summary>
    /// Follows the byte handler with uint bounds. The supplier's value must be a boxed uint, so a
    /// supplier of another integer type makes the cast throw InvalidCastException.
    /// </summary>
    private UInt32DynamicProperty HandleUInt32DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        UInt32DynamicProperty property = PropertyObjectCreator.CreateUInt32DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                uint min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    uint.MinValue : (uint)uiControl.Min;
                property.MinValue = min1 > (uint)min2 ? min1 : (uint)min2;
            });

        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                uint max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    uint.MaxValue : (uint)uiControl.Max;
                property.MaxValue = max1 < (uint)max2 ? max1 : (uint)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    /// <summary>
    /// Used for both int64 and bitmask controls, with long bounds.
    /// </summary>
    private Int64DynamicProperty HandleInt64DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        Int64DynamicProperty property = PropertyObjectCreator.CreateInt64DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                long min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    long.MinValue : (long)uiControl.Min;
                property.MinValue = min1 > (long)min2 ? min1 : (long)min2;
            });

        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                long max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    long.MaxValue : (long)uiControl.Max;
                property.MaxValue = max1 < (long)max2 ? max1 : (long)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }
    
    /// <summary>
    /// Follows the byte handler with ulong bounds. A negative Min that is not decimal.MinValue
    /// throws OverflowException when the action runs.
    /// </summary>
    private UInt64DynamicProperty HandleUInt64DynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        UInt64DynamicProperty property = PropertyObjectCreator.CreateUInt64DynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                ulong min1 = uiControl.Min.Equals(decimal.MinValue) ?
                    ulong.MinValue : (ulong)uiControl.Min;
                property.MinValue = min1 > (ulong)min2 ? min1 : (ulong)min2;
            });
        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                ulong max1 = uiControl.Max.Equals(decimal.MaxValue) ?
                    ulong.MaxValue : (ulong)uiControl.Max;
                property.MaxValue = max1 < (ulong)max2 ? max1 : (ulong)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }
    
    /// <summary>
    /// Decimal to float never overflows, so only the unboxing cast can fail here. For example, Max
    /// left at decimal.MaxValue maps to float.MaxValue, and a supplier value of 12.5f then gives a
    /// maximum of 12.5.
    /// </summary>
    private FloatDynamicProperty HandleFloatDynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        FloatDynamicProperty property = PropertyObjectCreator.CreateFloatDynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                float min1 = uiControl.Min.Equals(decimal.MinValue) ? 
                    float.MinValue : (float)uiControl.Min;
                property.MinValue = min1 > (float)min2 ? min1 : (float)min2;
            });
        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                float max1 = uiControl.Max.Equals(decimal.MaxValue) ? 
                    float.MaxValue : (float)uiControl.Max;
                property.MaxValue = max1 < (float)max2 ? max1 : (float)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }

    private DoubleDynamicProperty HandleDoubleDynamicPropertyGeneration(UiControl uiControl, string parameterGroupName)
    {
        DoubleDynamicProperty property = PropertyObjectCreator.CreateDoubleynamicProperty(uiControl, parameterGroupName);
        DynamicProperties.Add(uiControl.ParameterId, property);
        if (uiControl.MinId != 0)
        {
            AddPendingDependency(uiControl.MinId, min2 =>
            {
                // This double variant converts Min and Max directly, without the MinValue/MaxValue
                // sentinel mapping used by the other types.
                decimal min1 = uiControl.Min;
                // For example, Min 0 with a supplier value of 5.5 gives a minimum of 5.5. A Min
                // left at decimal.MinValue converts to about -7.9e28, so almost any supplier value
                // wins.
                property.MinValue = (double)min1 > (double)min2 ? (double)min1 : (double)min2;
            });
        }
        if (uiControl.MaxId != 0)
        {
            AddPendingDependency(uiControl.MaxId, max2 =>
            {
                decimal max1 = uiControl.Max;
                // With Max left at decimal.MaxValue, about 7.9e28, the supplier's value becomes
                // the maximum unless it is even larger.
                property.MaxValue = (double)max1 < (double)max2 ? (double)max1 : (double)max2;
            });
        }
        Messenger.Instance.Register(property, x => x.Value, uiControl.ParameterId);
        return property;
    }
}
