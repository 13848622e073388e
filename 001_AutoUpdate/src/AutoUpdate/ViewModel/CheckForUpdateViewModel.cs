/*
 * Backs the check-for-updates dialog: the constructor shows the current version, the install or
 * build time and the update interval stored in the profile. OK saves the chosen interval and
 * today's date. Check Now asks UiService for the network and server checks, then shows either the
 * update or the no-update dialog, downloads the package when the user agrees, and exposes the
 * result through IsUpdate, ZipFilePath and FtpAppInfo for whoever opened this dialog.
 */
using AutoUpdate.Enum;
using AutoUpdate.Model;
using AutoUpdate.MVVM;
using AutoUpdate.Service;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using AutoUpdate.View;

namespace AutoUpdate.ViewModel
{
	internal class CheckForUpdateViewModel : ViewModeBase
	{
		public CheckForUpdateViewModel(UiService uiService, AppInfo appInfo)
		{
			UiService = uiService;

			AppInfo = appInfo;

			// Startup is the default; it stays when the name is empty or the profile has no
			// CheckFrequency.
			UpdateMode = UpdateType.Startup;

			if (string.IsNullOrEmpty(appInfo.Name))
			{
				return;
			}

			string str;
			// D2 pads the minor number, so major 3 and minor 5 show as 3.05, or 3.05 Beta.
			if (appInfo.Beta)
			{
				str = $"{appInfo.MajorVersion}.{appInfo.MinorVersion:D2} Beta";

			}
			else
			{
				str = $"{appInfo.MajorVersion}.{appInfo.MinorVersion:D2}";
			}
			// info
			AppVersion = appInfo.Name + " " + str;

			using (var profile = new Profile())
			{
				DateTime checkUpdateDate;
				// The registry install date is preferred, and BuildDate from the parsed AppInfo is
				// the fallback.
				var isGetSuccess = RegistryFinder.GetInstalledDate(appInfo.Name, out checkUpdateDate);

				// If fail get install date, get build date.
				if (isGetSuccess == false)
				{
					checkUpdateDate = appInfo.BuildDate;
				}

				var year = checkUpdateDate.Year.ToString();
				var month = checkUpdateDate.Month.ToString();
				var day = checkUpdateDate.Day.ToString();
				var time = checkUpdateDate.ToShortTimeString();

				// The parts are not zero-padded, so month 3 and day 5 show as year/3/5, followed
				// by the culture's short time.
				var lastUpdateText = $"{year}/{month}/{day} {time}";

				// info
				LastUpdateTime = lastUpdateText;

				// Decide UpdateMode
				var selection = appInfo.Name;
				const string key = "CheckFrequency";
				var valueStr = profile.Read(selection, key);
				if (string.IsNullOrEmpty(valueStr))
				{
					return;
				}
				// A non-numeric value throws here, out of the constructor.
				var value = Convert.ToInt32(valueStr);
				var updateType = GetProFileUpdateType(value);

				// info
				UpdateMode = updateType;
			}
		}


		private UpdateType _updateMode;
		public UpdateType UpdateMode
		{
			get { return _updateMode; }
			set
			{
				_updateMode = value;
				RaisePropertyChanged("UpdateMode");
			}
		}

		private string _appVersion;
		public string AppVersion
		{
			get { return _appVersion; }
			set
			{
				_appVersion = value;
				RaisePropertyChanged("AppVersion");
			}
		}

		private string _lastUpdateTime;
		public string LastUpdateTime
		{
			get { return _lastUpdateTime; }
			set
			{
				_lastUpdateTime = value;
				RaisePropertyChanged("LastUpdateTime");
			}
		}


		private UiService UiService { get; }

		private AppInfo AppInfo { get; }

		/// <summary>
		/// new version information from the server.
		/// </summary>
		public AppInfo FtpAppInfo { get; private set; }


		/// <summary>
		/// need download or not.
		/// </summary>
		public bool IsUpdate { get; private set; }


		/// <summary>
		/// zip file path.
		/// </summary>
		public string ZipFilePath { get; private set; }


		private RelayCommand<Window> _okBtnCommand;
		public ICommand OkBtnCommand
		{
			// Created on first access and reused afterwards; the bound Window arrives as the
			// command parameter.
			get { return _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkBtnClick)); }
		}

		private RelayCommand<Window> _checkNowCommand;
		public ICommand CheckNowCommand
		{
			get { return _checkNowCommand ?? (_checkNowCommand = new RelayCommand<Window>(CheckNowClick)); }
		}



		/// <summary>
		/// Saves the selected interval even when it is unchanged, then closes the dialog with a
		/// true result.
		/// </summary>
		private void OkBtnClick(Window window)
		{
			var appInfo = AppInfo;
			var updateType = UpdateMode;
			WriteProfileUpdate(appInfo, updateType);

			// Close window.
			var parametedWindow = window;
			if (parametedWindow == null) return;
			parametedWindow.DialogResult = true;
		}

		private void CheckNowClick(Window window)
		{
			var appInfo = AppInfo;
			var service = UiService;

			// Check vlan
			service.CheckVlan();

			// check ftp
			// fail connect FTP -> return.
			if (service.CheckFtpServer() == false)
			{
				// show message.
				// return.
				var message = Application.Current.Resources["FailConnect"] as string;
				var title = Application.Current.Resources["Update"] as string;
				MessageBox.Show(message, appInfo.Name + " " + title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

				// Returning here skips WriteProfileDate, so a failed connection leaves SetDate as
				// it was.
				return;
			}

			// got new version.
			// open Update window.
			// download zip file
			// close window
			AppInfo ftpAppInfo = null;
			FtpConnectInfo ftpConnectInfo = null;
			// The callback is the only source of the server's AppInfo and connection details; both
			// stay null unless it runs.
			var isHasNewVer = service.HasNewVersion(appInfo, (appftpInfo, connectFtpInfo) =>
			{
				ftpAppInfo = appftpInfo;
				ftpConnectInfo = connectFtpInfo;
			});
			if (isHasNewVer)
			{
				FlowDocument document = service.GetHistoryFlowDocument(appInfo, ftpAppInfo, ftpConnectInfo);
				// Passing true marks the dialog as opened from this screen, which keeps the
				// never-update option at its default.
				var updateViewModel = new UpdateViewModel(ftpAppInfo, document, true);

				var updateWindow = new UpdateWindow { DataContext = updateViewModel };
				var isUpdate = updateWindow.ShowDialog();

				if (isUpdate == true)
				{
					// Cancel download or fail download 
					// keeps the window open.
					var isDownloadSuccess = service.Download(ftpAppInfo, ftpConnectInfo, out string filePath);
					// On cancel or failure this dialog stays open and IsUpdate remains false.
					if (isDownloadSuccess)
					{
						IsUpdate = true;
						ZipFilePath = filePath;
						FtpAppInfo = ftpAppInfo;


						// Close window.
						window.DialogResult = true;
					}
				}
			}
			else
			{
				// Do not need update.
				// Open no update window.
				var noUpdateViewModel = new NoUpdateViewModel(appInfo);
				var noUpdateWindow = new NoUpdateWindow { DataContext = noUpdateViewModel };
				noUpdateWindow.ShowDialog();
			}
			// Runs after every outcome except a failed server check, including after DialogResult
			// has closed this window.
			WriteProfileDate(appInfo);
		}

		// if user change UpdateMode should write profile.
		private void WriteProfileUpdate(AppInfo app, UpdateType type)
		{
			// Profile errors are swallowed, so the dialog still closes when the write fails.
			try
			{
				var appInfo = app;
				var updateType = type;
				using (var profile = new Profile())
				{
					var section = appInfo.Name;

					// write date key.
					const string dateKey = "SetDate";
					var today = DateTime.Today.ToShortDateString();
					profile.Write(section, dateKey, today);


					// write CheckFrequency key.
					const string frequencyKey = "CheckFrequency";
					var frequencyString = Profile.ConvertUpdateTimeToString(updateType);
					profile.Write(section, frequencyKey, frequencyString);
				}
			}
			catch (Exception e)
			{
				var a = e.Message;
			}
		}

		// if user not change UpdateMode, should write profile.
		// check now button.
		private void WriteProfileDate(AppInfo app)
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
				}
			}
			catch (Exception e)
			{
				var a = e.Message;
			}
		}

		/// <summary>
		/// The inverse of the day counts that IsUpdateEnabled adds to SetDate; any value not
		/// listed, such as 14, falls to Startup.
		/// </summary>
		private UpdateType GetProFileUpdateType(int value)
		{
			switch (value)
			{
				default:
				case 0: return UpdateType.Startup;
				case 7: return UpdateType.Weekly;
				case 30: return UpdateType.Monthly;
				case 36500: return UpdateType.Never;
			}
		}
	}
}
