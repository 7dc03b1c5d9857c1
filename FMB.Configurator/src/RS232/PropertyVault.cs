/*
 * Keeps a snapshot of a Model's public property values, each keyed by an integer id read from the
 * property's first attribute, and uses it to move values between the model and serial responses or
 * imported configurations. The constructor fills the snapshot once. AssignParameters writes
 * response values into both the snapshot entries and the model. ResolveChanges rebuilds entries
 * from the model's current values and returns those whose converted value differs from the
 * snapshot; UpdateVault then swaps those entries into the snapshot, and ValidateParameters checks
 * entries against it. SetProperties writes imported configuration values into the model but leaves
 * the snapshot untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FMB.Configurator.RS232.TypeConversion;
using FMB.Portation;
using FunctionalExtensions;
using log4net;
using SerialPortWrapper.Response;
using Jalterex.WPF.Base;

namespace FMB.Configurator.RS232
{
    public class PropertyVault
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Snapshot of last known values, one entry per property that yielded an id and a valid
        /// entry. Entries are matched to other entries with PropertyEntry's == operator and to ids
        /// by their Id.
        /// </summary>
        private readonly List<PropertyEntry> _propertyEntries;

        public PropertyVault(Model commonModel)
        {
            _propertyEntries = new List<PropertyEntry>();

            var getModelPropertiesResult = GetModelProperties(commonModel);
            if (getModelPropertiesResult.IsFailure)
            {
                // With no property list the vault stays empty, so later lookups by id find
                // nothing.
                return;
            }

            foreach (var propertyInfo in getModelPropertiesResult.Value)
            {
                var getPropertyIdResult = GetPropertyId(propertyInfo);
                if (getPropertyIdResult.IsFailure)
                {
                    // Properties without a usable id, or whose entry cannot be created, are
                    // skipped silently here, whereas GetPropertyEntries fails on the first such
                    // property.
                    continue;
                }

                // Captures the model's current value as the baseline that ResolveChanges later
                // compares against.
                var value = propertyInfo.GetValue(commonModel, null);
                var createPropertyEntryResult = PropertyEntry.CreateNew(getPropertyIdResult.Value, propertyInfo.Name,
                    propertyInfo.PropertyType, value);

                if (createPropertyEntryResult.IsFailure)
                {
                    continue;
                }

                _propertyEntries.Add(createPropertyEntryResult.Value);
            }
        }

        private static Result<IEnumerable<PropertyInfo>> GetModelProperties(Model model)
        {
            // Type.GetProperties() with no flags returns all public properties, so every public
            // property is a candidate and GetPropertyId does the filtering.
            return model.ToResult().OnSuccess(m => m.GetType().GetProperties().AsEnumerable());
        }

        private static Result<int> GetPropertyId(PropertyInfo propertyInfo)
        {
            // Only the first attribute returned is examined; a property whose first attribute
            // carries something other than a numeric id fails one of the checks below.
            var titleAttribute = propertyInfo.GetCustomAttributesData().FirstOrDefault();
            if (titleAttribute == null)
            {
                return Result.Fail<int>("Attribute not found");
            }

            // The id is the first constructor argument of that attribute.
            var titleAttributeValue = titleAttribute.ConstructorArguments[0].Value;
            if (titleAttributeValue == null)
            {
                return Result.Fail<int>("Corrupted attribute");
            }

            // The argument is parsed through its string form, so an int 101 or a string "101" both
            // give id 101, while non-numeric text fails.
            if (!int.TryParse(titleAttributeValue.ToString(), out var propertyId))
            {
                return Result.Fail<int>("Invalid property id");
            }

            return Result.Ok(propertyId);
        }

        public async Task<Result> AssignParameters(Model commonModel, IEnumerable<ResponseValue> parameters)
        {
            // The property list and every assignment are computed before TaskEx.FromResult is
            // called, so all the work runs synchronously on the caller's thread and the task only
            // carries the outcome.
            var result = await TaskEx.FromResult(
                GetModelProperties(commonModel)
                    .Combine(properties => AssignParameter(commonModel, parameters, properties)));

            return result;
        }

        private Result AssignParameter(Model commonModel, IEnumerable<ResponseValue> parameters, 
            PropertyInfo propertyInfo)
        {
            // Chains three lookups for one property: its id, the response value with that key, and
            // the snapshot entry with that id. Any failure stops the chain before anything is
            // written.
            return GetPropertyId(propertyInfo)
                .OnSuccess(id => GetParameterById(parameters, id)
                    .OnSuccess(parameter => GetPropertyById(id).ToResult("Not found")
                    .OnSuccess(propertyEntry =>
                    {
                        // The snapshot entry is updated first and the model then receives the
                        // entry's Value rather than the raw response value, so model and snapshot
                        // hold the same value.
                        propertyEntry.Update(parameter.Value);
                        propertyInfo.SetValue(commonModel, propertyEntry.Value, null);
                    })));
        }

        private Maybe<PropertyEntry> GetPropertyById(int id)
        {
            // Returns the first entry with the given id, or nothing when that id was never
            // captured in the snapshot.
            return _propertyEntries.FirstOrDefault(propertyEntity => propertyEntity.Id == id);
        }

        private Result<ResponseValue> GetParameterById(IEnumerable<ResponseValue> parameters, int id)
        {
            // Both sides go through Convert.ToInt32, so a key held as the string "15" matches id
            // 15; if keys repeat, the first match wins.
            var parameterValue = parameters.FirstOrDefault(param => Convert.ToInt32(param.Key) == Convert.ToInt32(id));
            if (parameterValue != null)
            {
                return Result.Ok(parameterValue);
            }

            // The failure message is just the id, e.g. "15", naming the parameter absent from the
            // response.
            return Result.Fail<ResponseValue>(id.ToString());
        }

        public Result<List<PropertyEntry>> ResolveChanges(Model commonModel)
        {
            // Compares fresh entries built from the model's current values with the snapshot; the
            // snapshot itself is only changed by UpdateVault.
            return GetPropertyEntries(commonModel).OnSuccess(comparePropertiesResult =>
                ComparePropertyEntries(comparePropertiesResult, _propertyEntries));
        }

        public Result<List<PropertyEntry>> GetPropertyEntries(Model commonModel)
        {
            // Unlike the constructor, this fails as a whole if any public property lacks a valid
            // id or entry.
            return commonModel.ToResult().OnSuccess(model => model.GetType().GetProperties().ToResult()
                .OnSuccess(properties => CreatePropertyEntries(commonModel, properties)));
        }

        private Result<List<PropertyEntry>> ComparePropertyEntries(IEnumerable<PropertyEntry> newPropertuEntries, 
            List<PropertyEntry> oldPropertyEntries)
        {
            var changedProperties = new List<PropertyEntry>();
            foreach (var newPropertyEntry in newPropertuEntries)
            {
                // New entries with no counterpart in the snapshot are ignored rather than
                // reported.
                var oldEntry = oldPropertyEntries.FirstOrDefault(entry => entry == newPropertyEntry);
                if (oldEntry == null)
                {
                    continue;
                }

                // Both values are converted to their declared property type before comparing, so a
                // float held as "1.50" and one held as 1.5 compare equal. For unregistered types
                // both sides become null, so such properties are never reported as changed.
                var convertedNew = TypeConverter.Convert(newPropertyEntry.PropertyType, newPropertyEntry.Value); 
                var convertedOld = TypeConverter.Convert(oldEntry.PropertyType, oldEntry.Value); 
                // Convert returns null for unregistered property types; the static comparison
                // accepts null on either side.
                if (object.Equals(convertedNew, convertedOld))
                {
                    continue;
                }

                // Logs the raw old and new values, not the converted ones.
                Log.DebugFormat("Id {0} changed from : {1}, to : {2}", newPropertyEntry.Id, oldEntry.Value, newPropertyEntry.Value);
                changedProperties.Add(newPropertyEntry);
            }

            return Result.Ok(changedProperties);
        }

        private Result<List<PropertyEntry>> CreatePropertyEntries(Model commonModel, 
            IEnumerable<PropertyInfo> properties)
        {
            List<PropertyEntry> propertyEntries = new List<PropertyEntry>();
            foreach (var property in properties)
            {
                var getPropertyIdResult = GetPropertyId(property);
                if (getPropertyIdResult.IsFailure)
                {
                    // Returns the error of the first failing property and discards the entries
                    // already built.
                    return Result.Fail<List<PropertyEntry>>(getPropertyIdResult.Error);
                }

                var value = property.GetValue(commonModel, null);
                var createPropertyEntryResult = PropertyEntry.CreateNew(getPropertyIdResult.Value, property.Name,
                    property.PropertyType, value);
                if (createPropertyEntryResult.IsFailure)
                {
                    return Result.Fail<List<PropertyEntry>>(createPropertyEntryResult.Error);
                }

                propertyEntries.Add(createPropertyEntryResult.Value);
            }

            return Result.Ok(propertyEntries);
        }

        public Result UpdateVault(List<PropertyEntry> propertyEntries)
        {
            foreach (var propertyEntry in propertyEntries)
            {
                // Each incoming entry must have a match in the snapshot, since RemoveAt needs a
                // real index. The old entry is removed and the new one appended, so list order
                // shifts with each update.
                var oldPropertyEntry = _propertyEntries.FirstOrDefault(entry => entry == propertyEntry);
                _propertyEntries.RemoveAt(_propertyEntries.IndexOf(oldPropertyEntry));
                _propertyEntries.Add(propertyEntry);
            }

            return Result.Ok();
        }

        public Result ValidateParameters(IEnumerable<PropertyEntry> propertyEntries)
        {
            // Each entry is validated on its own and the results are merged by Combine.
            return propertyEntries.ToResult().Combine(propertyEntry => ValidateParameter(propertyEntry));
        }

        private Result ValidateParameter(PropertyEntry propertyEntry)
        {
            // Compares using the stored value's Equals with no type conversion, so both values
            // must have the same runtime type to match. A mismatch fails with the entry's id as
            // the message.
            return _propertyEntries.ToResult()
                .OnSuccess(entries => entries.FirstOrDefault(entry => entry == propertyEntry))
                .Ensure(entry => entry != null, "Property entry do not exist")
                .Ensure(entry => entry.Value.Equals(propertyEntry.Value), propertyEntry.Id.ToString());
        }

        public Result SetProperties(Model commonModel, ConfigurationPortation portation)
        {
            // Writes imported values into the model only; the snapshot keeps its old values, so a
            // following ResolveChanges reports the imported differences.
            return GetModelProperties(commonModel).Combine(properties =>
                    AssignParameter(commonModel, portation.ConfigurationPortationItems, properties));
        }

        private Result AssignParameter(Model commonModel, ObservableCollection<ConfigurationPortationItem> 
            configurationPortationItems, PropertyInfo propertyInfo)
        {
            return GetPropertyId(propertyInfo).OnSuccess(propertyId =>
            {
                // Only the first portation item with a matching id is applied; later items with
                // the same id are ignored.
                foreach (var configurationPortationItem in configurationPortationItems)
                {
                    if (configurationPortationItem.Id != propertyId)
                    {
                        continue;
                    }

                    var convertedValue = TypeConverter.Convert(propertyInfo.PropertyType, configurationPortationItem.Value);
                    // Null means the property type has no registered converter; the shown
                    // converters otherwise return a zero value for unparsable text rather than
                    // failing.
                    if (convertedValue == null)
                    {
                        return Result.Fail("Failed to convert type");
                    }

                    propertyInfo.SetValue(commonModel, convertedValue, null);
                    return Result.Ok();
                }

                // Reached when no portation item carries this property's id.
                return Result.Fail("Property not updated");
            });
        }
    }
}
