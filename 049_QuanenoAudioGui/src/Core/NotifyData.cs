using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Base of the bindable objects of the audio GUI: options, clips, filter steps and view models.
    /// </summary>
    public class NotifyData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
