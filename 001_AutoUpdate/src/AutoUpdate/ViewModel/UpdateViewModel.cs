/*
 * Drives the new-version dialog: the constructor builds the title, the localized new-version text
 * and the optional history document, and decides whether the never-update option is offered. Yes
 * and Skip both stamp today's date in the profile before closing. Yes clears SkipVersion and
 * closes with true, while Skip records the offered version and closes with false.
 * WriteProfileNeverUpdate is public and writes the Never interval for its caller.
 */
using AutoUpdate.Model;
using AutoUpdate.MVVM;
using AutoUpdate.Service;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace AutoUpdate.ViewModel
{
	internal class UpdateViewModel : ViewModeBase
	{
		public UpdateViewModel(AppInfo appInfo, FlowDocument document, bool isFromUi = false)
		{
			AppInfo = appInfo;

			// Title
			var title = Application.Current.Resources["Update"] as string;
			Title = appInfo.Name + " " + title;


			// has new version info text.
			string str;
			if (appInfo.Beta)
			{
				str = $"{appInfo.MajorVersion}.{appInfo.MinorVersion:D2} Beta";
			}
			else
			{
				str = $"{appInfo.MajorVersion}.{appInfo.MinorVersion:D2}";
			}

			// Display reality version.
			var message = Application.Current.Resources["HasNew"] as string;
			// HasNew receives the version text as its format argument; a missing resource leaves
			// NewVersion null.
			if (message != null) NewVersion = string.Format(message, str);


			IsFromUi = isFromUi;
			InitialNeverUpdateOption(isFromUi, appInfo);

			// Without a document the history area is hidden.
			IsDisplayHistory = document != null;
			HistoryDocument = document;
		}


		public AppInfo AppInfo { get; private set; }

		public bool IsFromUi { get; private set; }

		private bool _isNeverUpdateEnable;
		public bool IsNeverUpdateEnable
		{
			get { return _isNeverUpdateEnable; }
			set
			{
				_isNeverUpdateEnable = value;
				RaisePropertyChanged("IsNeverUpdateEnable");
			}
		}

		private bool _isNeverUpdate;
		public bool IsNeverUpdate
		{
			get { return _isNeverUpdate; }
			set
			{
				_isNeverUpdate = value;
				RaisePropertyChanged("IsNeverUpdate");
			}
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

		private string _newVersion;
		public string NewVersion
		{
			get { return _newVersion; }
			set
			{
				_newVersion = value;
				RaisePropertyChanged("NewVersion");
			}
		}

		private bool _isDisplayHistory = true;
		public bool IsDisplayHistory
		{
			get
			{
				return _isDisplayHistory;
			}

			set
			{
				_isDisplayHistory = value;
				RaisePropertyChanged("IsDisplayHistory");
			}
		}

		private FlowDocument _historyDocument;
		public FlowDocument HistoryDocument
		{
			get
			{
				return _historyDocument;
			}
			set
			{
				_historyDocument = value;
				RaisePropertyChanged("HistoryDocument");
			}
		}



		private RelayCommand<Window> _yesBtnCommand;
		public ICommand YesBtnCommand
		{
			get { return _yesBtnCommand ?? (_yesBtnCommand = new RelayCommand<Window>(YesBtnClick)); }
		}

		private RelayCommand<Window> _skipVersionBtnCommand;
		public ICommand SkipVersionBtnCommand
		{
			get { return _skipVersionBtnCommand ?? (_skipVersionBtnCommand = new RelayCommand<Window>(SkipVersionClick)); }
		}


		private void SkipVersionClick(Window e)
		{
			var window = e;

			try
			{
				var app = AppInfo;

				using (var profile = new Profile())
				{
					// update SetDate key.
					var selection = app.Name;
					const string key1 = "SetDate";
					var today = DateTime.Today.ToShortDateString();
					profile.Write(selection, key1, today);


					// write SkipVersion key.
					const string key2 = "SkipVersion";

					// Stored without the Beta suffix, so 3.05 Beta is recorded as 3.05.
					var str = $"{app.MajorVersion}.{app.MinorVersion:D2}";

					profile.Write(selection, key2, str);
				}
			}
			catch (Exception ex)
			{
				// Errors are dropped, and the finally block still closes the dialog with false.
				var message = ex.Message;
			}
			finally
			{
				// Close window.
				window.DialogResult = false;
			}
		}

		// Update button.
		private void YesBtnClick(Window e)
		{
			var window = e;

			try
			{
				var app = AppInfo;

				using (var profile = new Profile())
				{
					// 1. update SetDate key.
					var selection = app.Name;
					const string key1 = "SetDate";
					var today = DateTime.Today.ToShortDateString();
					profile.Write(selection, key1, today);


					// 2. clear SkipVersion key.
					var section = app.Name;
					const string key2 = "SkipVersion";
					profile.Write(section, key2, null);
				}
			}
			catch (Exception ex)
			{
				var message = ex.Message;
			}
			finally
			{
				// Close window.
				window.DialogResult = true;
			}
		}


		/// <summary>
		/// Writes the same keys as the check-for-updates OK button, but always with
		/// UpdateType.Never; like the other writers it swallows errors.
		/// </summary>
		public void WriteProfileNeverUpdate(AppInfo app)
		{
			try
			{
				var appInfo = app;
				using (var profile = new Profile())
				{
					// 1. write date key.
					var selection = appInfo.Name;
					const string dateKey = "SetDate";
					var today = DateTime.Today.ToShortDateString();
					profile.Write(selection, dateKey, today);


					// 2. write CheckFrequency key.
					const string frequencyKey = "CheckFrequency";
					var frequencyString = Profile.ConvertUpdateTimeToString(Enum.UpdateType.Never);
					profile.Write(selection, frequencyKey, frequencyString);
				}
			}
			catch (Exception e)
			{
				var a = e.Message;
			}
		}


		/// <summary>
		/// Only the startup path, opened with isFromUi false, can enable the option, and only for
		/// one specific application name; the option is then enabled but left unchecked, and every
		/// other case keeps the field defaults.
		/// </summary>
		private void InitialNeverUpdateOption(bool isFromCheckForUpdatesUi, AppInfo appInfo)
		{
			// Open from CheckForUpdates setting, keep the default option.
			if (isFromCheckForUpdatesUi == true) { return; }

			bool b = false;

			if (appInfo.Name == "Q-Writer")
			{
				b = true;
			}

			if (b == false) return;

			IsNeverUpdateEnable = true;
			IsNeverUpdate = false;
		}
	}
}
