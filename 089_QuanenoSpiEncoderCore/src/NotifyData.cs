using System.ComponentModel;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// Base of every bindable object of a project; rules raise the notice of a section from outside,
    /// so OnPropertyChanged is open to the whole library.
    /// </summary>
    public class NotifyData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
