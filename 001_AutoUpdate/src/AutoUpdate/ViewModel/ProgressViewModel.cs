/*
 * Holds the bindable state of the download progress window. Nothing here advances ProgressValue or
 * DownloadMessage, so other code sets them. Cancellation is passed out through the
 * IsCancelDownload event rather than acted on here.
 */
using AutoUpdate.MVVM;
using System.Windows;
using System.Windows.Input;

namespace AutoUpdate.ViewModel
{
	internal class ProgressViewModel : ViewModeBase
	{
		// provide cancel down event.
		public delegate void IsCancelEvent(object sender, bool isCancel);
		public event IsCancelEvent IsCancelDownload;


		public ProgressViewModel()
		{

		}


		private string _title = "Quaneno Update";
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				RaisePropertyChanged("Title");
			}
		}

		private string _progressMessage = "Download";
		public string ProgressMessage
		{
			get { return _progressMessage; }
			set
			{
				_progressMessage = value;
				RaisePropertyChanged("ProgressMessage");
			}
		}

		private int _progressValue = 0;
		public int ProgressValue
		{
			get { return _progressValue; }
			set
			{
				_progressValue = value;
				RaisePropertyChanged("ProgressValue");
			}
		}

		private string _downloadMessage;
		public string DownloadMessage
		{
			get { return _downloadMessage; }
			set
			{
				_downloadMessage = value;
				RaisePropertyChanged("DownloadMessage");
			}
		}

		private bool _isCancelEnable = true;
		public bool IsCancelEnable
		{
			get
			{
				return _isCancelEnable;
			}
			set
			{
				_isCancelEnable = value;
				RaisePropertyChanged("IsCancelEnable");
			}
		}


		private RelayCommand<Window> _cancelBtnCommand;
		public ICommand CancelBtnCommand
		{
			get { return _cancelBtnCommand ?? (_cancelBtnCommand = new RelayCommand<Window>(CancelBtnClick)); }
		}

		/// <summary>
		/// Shows the localized cancelling text, notifies subscribers with true, then clears
		/// IsCancelEnable so the cancel button cannot ask for a second cancel; with no subscriber
		/// only the text and the button state change.
		/// </summary>
		private void CancelBtnClick(Window window)
		{
			// Prompt message and disable cancel button.
			// waiting close window.
			ProgressMessage = Application.Current.Resources["Cancelling"] as string;

			// Work with UiService class.
			// UiService will call tool.cancel.
			IsCancelDownload?.Invoke(this, true);

			// disable cancel button
			IsCancelEnable = false;
		}
	}
}
