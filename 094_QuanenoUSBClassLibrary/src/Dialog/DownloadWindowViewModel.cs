/*
 * Holds the download window's bindable state: the caption, per-step and total progress, and
 * whether the user may close. It also holds the cancellation token source that Cancel and
 * CancelCommand signal. A token source passed in remains the caller's to dispose, while one
 * created here is disposed by Dispose.
 */
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Quaneno.USBClassLibrary.Dialog
{
	class DownloadWindowViewModel : ViewModelBase
	{
		int _progressValue, _totalValue;
		bool _canClose;

		private bool _dispose { get; set; }
		private CancellationTokenSource CancellationTokenSource { get; }
		string _progressDisplay = "";
		internal DownloadWindowViewModel(bool canClose, CancellationTokenSource cancellationTokenSource)
		{
			// _dispose records ownership and is true only when no source was supplied, in which
			// case a new one is created below.
			this._dispose = (cancellationTokenSource == null);
			this.CanClose = canClose;
			this.CancellationTokenSource = cancellationTokenSource ?? new CancellationTokenSource();
		}
		internal void Cancel()
		{
			this.CancellationTokenSource.Cancel();
		}
		public bool CanClose
		{
			get { return this._canClose; }
			set
			{
				this._canClose = value;
				this.RaisePropertyChanged("CanClose");
			}
		}
		public int ProgressValue
		{
			get { return this._progressValue; }
			set
			{
				if (this._progressValue == value) return;
				// Values above 100 are stored as 100; for example, 130 becomes 100. The equality
				// check compares the raw value, so setting 130 after 100 still raises a change.
				this._progressValue = value > 100 ? 100 : value;
				this.RaisePropertyChanged("ProgressValue");
			}
		}
		public string ProgressDisplay
		{
			get { return this._progressDisplay; }
			set
			{
				if (this._progressDisplay == value) return;
				this._progressDisplay = value;
				this.RaisePropertyChanged("ProgressDisplay");
			}
		}
		public int TotalValue
		{
			get { return this._totalValue; }
			set
			{

				if (this._totalValue == value) return;
				this._totalValue = value > 100 ? 100 : value;
				this.RaisePropertyChanged("TotalValue");
			}
		}
		ICommand _cancelCommand;
		public ICommand CancelCommand
		{
			// The command is created on first access and cached, so bindings always get the same
			// instance.
			get { return this._cancelCommand ?? (this._cancelCommand = new RelayCommand(this.Cancel)); }
		}
		internal void Dispose()
		{
			if (this._dispose == true)
			{
				// Clearing the flag first turns a second Dispose call into a no-op.
				this._dispose = false;
				this.CancellationTokenSource.Dispose();
			}
		}
	}
}
