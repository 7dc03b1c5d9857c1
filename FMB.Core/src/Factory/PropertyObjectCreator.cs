/*
 * Turns a UiControl description into a typed dynamic property. Each factory method builds one
 * property type, copies the parameter id and read-only flag, and finishes through
 * InitializeProperty. The object variant takes its value and default straight from the control,
 * while the typed variants hand the control and group name to the property's own constructor. Only
 * the Int32 path looks at the control's converter name.
 */
using FMB.Core.Converters.ConfigurationConverters;
using FMB.Core.Factory.DynamicProperties;
using Configuration.Generator.Shared.XmlModels;

namespace FMB.Core.Factory
{
    public static class PropertyObjectCreator
    {
        /// <summary>
        /// Created once and shared by every Int32 property whose control names the "inttominutes"
        /// converter.
        /// </summary>
        private static readonly IntToMinutesConverter IntToMinutesConverter = new IntToMinutesConverter();

        /// <summary>
        /// Value and DefaultValue both start as the control's Default, and no parameter group name
        /// is involved for this variant.
        /// </summary>
        public static ObjectDynamicProperty CreateObjectDynamicProperty(UiControl uiControl)
        {
            var dynamicProperty = new ObjectDynamicProperty()
            {
                Id = uiControl.ParameterId,
                Value = uiControl.Default,
                DefaultValue = uiControl.Default,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static StringDynamicProperty CreateStringDynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            // Object initializers run after the constructor, so Id and IsReadonly set here
            // override anything the constructor assigned from the same control, and both are in
            // place before InitializeProperty runs.
            var dynamicProperty = new StringDynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static ByteDynamicProperty CreateByteDynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new ByteDynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static Int16DynamicProperty CreateInt16DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new Int16DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static UInt16DynamicProperty CreateUInt16DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new UInt16DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static Int32DynamicProperty CreateInt32DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new Int32DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            // The converter name is matched case-insensitively, so "IntToMinutes" and
            // "INTTOMINUTES" both select it; a null or other name leaves the property with no
            // converter and without this upper bound.
            if (uiControl.Converter != null && uiControl.Converter.ToLowerInvariant().Equals("inttominutes"))
            {
                dynamicProperty.Converter = IntToMinutesConverter;
                // The bound is set before InitializeProperty, so the reset and commit there
                // already see the converter and the 2400 maximum.
                dynamicProperty.MaxValue = 2400;
            }

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static UInt32DynamicProperty CreateUInt32DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new UInt32DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static Int64DynamicProperty CreateInt64DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new Int64DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static UInt64DynamicProperty CreateUInt64DynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new UInt64DynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static FloatDynamicProperty CreateFloatDynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new FloatDynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        public static DoubleDynamicProperty CreateDoubleynamicProperty(UiControl uiControl, string parameterGroupName)
        {
            var dynamicProperty = new DoubleDynamicProperty(uiControl, parameterGroupName)
            {
                Id = uiControl.ParameterId,
                IsReadonly = uiControl.ReadOnly
            };

            InitializeProperty(dynamicProperty);

            return dynamicProperty;
        }

        /// <summary>
        /// Every factory here ends with this call once the initializer has set Id and IsReadonly;
        /// it resets the property to its default and then commits, in that order, so the commit
        /// runs on the value the reset produced.
        /// </summary>
        private static void InitializeProperty(DynamicPropertyBase property)
        {
            property.ResetToDefault();
            property.Commit();
        }
    }
}
