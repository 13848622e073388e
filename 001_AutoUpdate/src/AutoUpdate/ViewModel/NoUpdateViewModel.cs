/*
 * Supplies the title and up-to-date text for the no-update dialog from the current AppInfo and
 * localized resources, and closes the dialog when OK is pressed.
 */
using System.Windows;
using System.Windows.Input;
using AutoUpdate.Model;
using AutoUpdate.MVVM;

namespace AutoUpdate.ViewModel
{
	internal class NoUpdateViewModel : ViewModeBase
	{
		public NoUpdateViewModel(AppInfo appInfo)
		{
			var info = appInfo;

			// An empty name keeps the default title and leaves VersionInfo null.
			if (info.Name == string.Empty) return;

			string str;
			if(info.Beta)
			{
				str = $"{info.MajorVersion}.{info.MinorVersion:D2} Beta";
			}
			else
			{
				str = $"{info.MajorVersion}.{info.MinorVersion:D2}";
			}

			// Title
			var title = Application.Current.Resources["Update"] as string;
			Title = info.Name + " " + title;

			// Display reality version.
			var message = Application.Current.Resources["UpToDate"] as string;
			// UpToDate is used as a format string that receives the version text, such as 3.05 or
			// 3.05 Beta; a missing resource leaves VersionInfo null.
			if(message != null) VersionInfo = string.Format(message, str);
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


		private string _versionInfo;
		public string VersionInfo
		{
			get
			{
				return _versionInfo;
			}
			set
			{
				_versionInfo = value;
				RaisePropertyChanged("VersionInfo");
			}
		}


		private RelayCommand<Window> _okBtnCommand;
		public ICommand OkBtnCommand
		{
			get { return _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkBtnClick)); }
		}
		

		private void OkBtnClick(Window window)
		{
			var appInfo = window;

			// Close window.
			if (appInfo == null) return;
			appInfo.DialogResult = true;
		}
	}
}
