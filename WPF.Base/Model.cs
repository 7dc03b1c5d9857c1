using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WPF.Base
{
    /// <summary>
    /// Base of bindable models: raises PropertyChanging and PropertyChanged for the properties
    /// that derived classes set through SetProperty.
    /// </summary>
    public abstract class Model : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Stores the value and notifies; a value equal to the current one changes nothing and
        /// raises nothing.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            SetProperty(ref field, value, null, propertyName);
        }

        /// <summary>
        /// As the other overload; on a real change onChanged runs after the field is assigned and
        /// before PropertyChanged is raised.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            OnPropertyChanging(propertyName);
            field = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }
}
