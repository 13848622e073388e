/*
 * Base for bindable classes: subclasses call OnPropertyChanged with a property name, which does
 * nothing without subscribers.
 */
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class NotifyData : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
