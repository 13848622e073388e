/*
 * Base for the view models: raises PropertyChanged on the WPF dispatcher thread when an
 * application exists, and directly otherwise.
 */
using System.ComponentModel;
using System.Windows;
using Quaneno.Assembly.UI.Annotations;
using JetBrains.Annotations;

namespace Quaneno.Assembly.UI.ViewModel
{
	abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName = "")
		{
			// Copying the handler keeps a concurrent unsubscribe from nulling it between the check
			// and the call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				Application app = Application.Current;
				if (app == null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
					return;
				}
				var dispatcher = app.Dispatcher;
				if (dispatcher == null || dispatcher.CheckAccess())
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
				else
				{
					// Invoke blocks until the handler has run on the UI thread.
					dispatcher.Invoke(handler, this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
	}
}
