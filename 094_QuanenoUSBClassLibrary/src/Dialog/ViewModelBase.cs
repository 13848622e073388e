/*
 * Base class for the dialog view models: RaisePropertyChanged wraps a property name in event args
 * and passes them to OnPropertyChanged, which subclasses may override and which notifies any
 * listeners.
 */
using System.ComponentModel;

namespace Quaneno.USBClassLibrary.Dialog
{
	abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged(string propertyName)
		{
			this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			this.PropertyChanged?.Invoke(this, e);
		}
	}
}
