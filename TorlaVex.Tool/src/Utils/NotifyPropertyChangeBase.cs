/*
 * Base class for objects that report property changes through both INotifyPropertyChanging and
 * INotifyPropertyChanged. SetValue puts the equality check, the changing event, the assignment and
 * the changed event into a single call for property setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TorlaVex.Tool.Utils
{
    public abstract class NotifyPropertyChangeBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public event PropertyChangingEventHandler? PropertyChanging;

        public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises one event per name in argument order; an empty array raises none.
        /// </summary>
        public void OnPropertiesChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void OnPropertyChanging([CallerMemberName] string? propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        public void OnPropertiesChanging(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Called from a setter, CallerMemberName supplies the property name. Equal values return
        /// false with no events. When field is null the check yields false, so setting null over
        /// null still raises both events and returns true.
        /// </summary>
        public bool SetValue<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if ((field?.Equals(value)) ?? false)
            {
                return false;
            }

            OnPropertyChanging(propertyName);

            field = value;

            OnPropertyChanged(propertyName);

            return true;
        }
    }
}
