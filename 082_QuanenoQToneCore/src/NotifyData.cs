using System.ComponentModel;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Base of the project's data classes: raises PropertyChanged for the bindings of the editor.
    /// </summary>
    public class NotifyData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
