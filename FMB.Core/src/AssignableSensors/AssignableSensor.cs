/*
 * A bindable sensor entry that holds a display name, an identifier and selectable and visible
 * flags. Each setter goes through SetProperty from the Model base class, so a change to any of the
 * four values is reported to bound views. The shorter constructor reuses the identifier as the
 * name.
 */
using System.Globalization;
using WPF.Base;

namespace FMB.Core.AssignableSensors
{
    public class AssignableSensor : Model
    {
        private string _id;

        private bool _isSelectable;

        private bool _isVisible;

        private string _name;

        public AssignableSensor(string name, string id, bool isSelectable, bool isVisible)
        {
            Name = name;
            Id = id;
            IsSelectable = isSelectable;
            IsVisible = isVisible;
        }

        /// <summary>
        /// Calling ToString with a culture on a string returns the same text, so Name ends up equal
        /// to Id. A null id throws here, before the chained constructor runs.
        /// </summary>
        public AssignableSensor(string id, bool isSelectable, bool isVisible) : this(
            id.ToString(CultureInfo.InvariantCulture), id, isSelectable, isVisible)
        {
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public bool IsSelectable
        {
            get => _isSelectable;
            set => SetProperty(ref _isSelectable, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }
    }
}
