/*
 * Holds one named status entry with a value, a group and a visibility, storing each through the
 * base model's SetProperty. Entries built without a value start collapsed, and entries built with
 * a value start visible.
 */
using System.Windows;
using WPF.Base;
// ReSharper disable NotNullMemberIsNotInitialized to ignore Warning in Visual Studio

namespace FMB.WpfCore.InternalStatuses
{
    public class InternalStatus : Model
    {
        private InternalStatusGroup _group;
        private string _name;
        private object _value;
        private Visibility _visibility;

        /// <summary>
        /// Clone relies on this constructor and then overwrites Visibility with the source entry's
        /// own setting.
        /// </summary>
        public InternalStatus()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so a status created from only a name and group
        /// stays collapsed.
        /// </summary>
        public InternalStatus(string name, InternalStatusGroup group) : this()
        {
            Group = group;
            Name = name;
        }

        /// <summary>
        /// These value-taking constructors do not chain to the parameterless one; because a value
        /// is supplied, they mark the entry visible directly.
        /// </summary>
        public InternalStatus(string name, object value)
        {
            Visibility = Visibility.Visible;
            Name = name;
            Value = value;
        }

        public InternalStatus(string name, object value, InternalStatusGroup group)
        {
            Visibility = Visibility.Visible;
            Group = group;
            Name = name;
            Value = value;
        }

        public Visibility Visibility
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public InternalStatusGroup Group
        {
            get => _group;
            set => SetProperty(ref _group, value);
        }

        public object Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Copies all four properties into a new entry. Value is copied as a reference, so a
        /// mutable value object is shared by the original and the clone.
        /// </summary>
        public InternalStatus Clone()
        {
            return new InternalStatus
            {
                Value = Value,
                Group = Group,
                Visibility = Visibility,
                Name = Name
            };
        }
    }
}
