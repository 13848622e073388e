/*
 * Passes build state between the model and the view, raising notifications for the executing flag
 * and status text.
 */
using System.Threading;
using Quaneno.Assembly.UI.Model;

namespace Quaneno.Assembly.UI.ViewModel
{
	internal class StatusService : ViewModelBase
	{
		readonly ProjectModel _model;

		public StatusService(ProjectModel model)
		{
			_model = model;
		}

		public Thread BuildThread
		{
			get { return _model.BuildThread; }
			set { _model.BuildThread = value; }
		}

		public bool Executing
		{
			get { return _model.Executing; }
			set
			{
				// An unchanged value raises nothing, so repeated calls with the same state do not
				// notify the view.
				if (_model.Executing == value)
					return;

				_model.Executing = value;
				OnPropertyChanged("Executing");
			}
		}


		public string StatusText
		{
			get { return _model.StatusText; }
			set
			{
				_model.StatusText = value;
				OnPropertyChanged("StatusText");
			}
		}
	}
}
