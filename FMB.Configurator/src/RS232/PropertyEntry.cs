/*
 * A configuration value identified by a numeric id and a name, holding a type and a value
 * converted to that type. Equality and the hash code use only the id and the lower-cased name.
 * Type and value can therefore change through Update without changing the entry's identity.
 */
using System;
using FMB.Configurator.RS232.TypeConversion;
using FunctionalExtensions;

namespace FMB.Configurator.RS232
{
    public class PropertyEntry : ValueObject<PropertyEntry>
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public object Value { get; private set; }

        private PropertyEntry(int id, string name, Type propertyType, object value)
        {
            Id = id;
            Name = name;
            PropertyType = propertyType;
            Value = value;
        }

        public static Result<PropertyEntry> CreateNew(int id, string name, Type propertyType, object value)
        {
            // Always returns Ok; an exception thrown by TypeConverter.Convert is not caught here
            // and reaches the caller.
            return Result.Ok(new PropertyEntry(id, name, propertyType, TypeConverter.Convert(propertyType, value)));
        }

        public void Update(object newValue)
        {
            Value = TypeConverter.Convert(PropertyType, newValue);
        }

        public void Update(Type propertyType, object newValue)
        {
            // The type is stored before the conversion runs, so if the conversion throws, the
            // entry keeps the new type with the old value.
            PropertyType = propertyType;
            Value = TypeConverter.Convert(propertyType, newValue);
        }

        protected override bool EqualsCore(PropertyEntry other)
        {
            if (other == null) return false;

            if (this.Id != other.Id) return false;

            if (this.Name.ToLower() != other.Name.ToLower()) return false;

            return true;
        }

        protected override int GetHashCodeCore()
        {
            return Id.GetHashCode() ^ Name.ToLower().GetHashCode();
        }
    }
}
