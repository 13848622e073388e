/*
 * Base for bindable objects: subclasses call OnPropertyChanged with a property name to raise
 * PropertyChanged for any subscribers.
 */
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Core
{
    public class NotifyData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
