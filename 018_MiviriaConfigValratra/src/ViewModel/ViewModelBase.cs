/*
 * Base for view models: subclasses call OnPropertyChanged with a property name after changing a
 * field, and bound listeners are notified.
 */
using System.ComponentModel;

namespace Miviria.Config.Valratra.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a handler removed between the check and the call
            // cannot cause a call on null.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion // INotifyPropertyChanged Members
    }
}
