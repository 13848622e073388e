/*
 * Base class that raises PropertyChanged for a named property, which BaseOption uses for its
 * Value, Enabled and Text changes.
 */
using System.ComponentModel;

namespace Quaneno.Quick_IO.Core {
    public class NotifyData : INotifyPropertyChanged {
        public event PropertyChangedEventHandler? PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
