/*
 * Shows firmware upgrade progress in a window that can also run hidden for console use. With
 * isShowUI false, the window is placed off screen and left out of the taskbar. ShowInTaskbar then
 * serves as the mode flag, so progress and failure go to standard output instead of the UI. The
 * caller feeds progress through ChangedValue and sets Success before closing, and Success decides
 * the final message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using Quaneno.USBClassLibrary.Dialog.ProgressDialog;

namespace Quaneno.USBClassLibrary.Dialog
{
	/// <summary>
	/// UpgradeWindow.xaml 的互動邏輯
	/// </summary>
	public partial class UpgradeWindow : Window
	{
		public static DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue", typeof(int), typeof(UpgradeWindow), new PropertyMetadata((int?)0));

		private readonly IDevice _device;
		/// <summary>
		/// In hidden mode each new value prints a line such as "updatefirmwareprogress 42%", and a
		/// repeated value is not printed again.
		/// </summary>
		public int ProgressValue { get => (int)this.GetValue(ProgressValueProperty); set { if (!ShowInTaskbar && ProgressValue != value) Console.WriteLine($"updatefirmwareprogress {value}%"); this.SetValue(ProgressValueProperty, value); } }
		internal bool Success
		{
			get;
			set;
		}
		internal UpgradeWindow(IDevice device, bool isShowUI = true)
		{
			_device = device;
			InitializeComponent();

			InitializeComponent();
			InitializeLanguage();

			ShowInTaskbar = isShowUI;
			// Only an active main window becomes the owner; otherwise the window is centered on
			// screen.
			if (Application.Current?.MainWindow is Window main && main.IsActive) Owner = main;
			else WindowStartupLocation = WindowStartupLocation.CenterScreen;

			if (!isShowUI)
			{
				// Setting Left to int.MinValue puts the window far off screen, and Manual stops
				// WPF from repositioning it.
				Left = int.MinValue;
				WindowStartupLocation = WindowStartupLocation.Manual;
			}
		}

		private void InitializeLanguage()
		{

			var dict = new Dictionary<string, ResourceDictionary>()
			{
				{"en-US", new ResourceDictionary {
					{ "TITLE", "Upgrading firmware" },
					{ "HEADER", "Upgrading firmware.\nThis may take few minutes, do not remove writer or cable." }
				}},
				{"zh-CN", new ResourceDictionary {
					{ "TITLE", "刷新固件" },
					{ "HEADER", "刷新固件。\n可能需要几分钟的时间，不要移除装置或连接线。" }
				}},
				{"zh-TW", new ResourceDictionary {
					{ "TITLE", "更新韌體" },
					{ "HEADER", "更新韌體。\n可能需要幾分鐘的時間，不要移除裝置或連接線。" }
				}},
			};
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			if (!dict.ContainsKey(culture.Name)) culture = new CultureInfo("en-US");
			var resourceDictionary = dict[culture.Name];
			this.Resources.MergedDictionaries.Add(resourceDictionary);
			this.SetValue(TitleProperty, resourceDictionary["TITLE"]);
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			var hwnd = new WindowInteropHelper(this).Handle;
			var windowLong = ImportUtility.GetWindowLong(hwnd, GWL.GWL_STYLE);
			// Removing WS_SYSMENU takes away the title-bar buttons while an upgrade runs.
			ImportUtility.SetWindowLong(hwnd, GWL.GWL_STYLE, windowLong & ~(int)WindowStyles.WS_SYSMENU);
			base.OnSourceInitialized(e);
		}

		public void ChangedValue(ProgressEventArgs e)
		{
			var progressValue = e.TotalValue;
			// Negative totals are ignored and any value from 100 up becomes 100; for example, 120
			// shows as 100.
			if (progressValue < 0)
				return;
			ProgressValue = progressValue >= 100 ? 100 : progressValue;
		}
		protected override void OnClosing(global::System.ComponentModel.CancelEventArgs e)
		{
			System.Threading.Thread.Sleep(100);

			if (ShowInTaskbar)
			{
				// In UI mode the outcome is reported in a message box owned by this window.
				MessageBox.Show(this, this.Success ? MessageFactory.GetMessage(MessageCode.FIRMWARE_UPDATE_SUCCESSED) : MessageFactory.GetMessage(MessageCode.FIRMWARE_UPDATE_FAIL));
			}//結束提示
			else if (!this.Success)
			{
				// Hidden mode reports only failure, as a JSON line whose message is UTF-8 encoded
				// and then Base64 encoded, so any text passes through the console intact.
				Console.WriteLine($"err_message {{\"MsgTextBase64\":\"{Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(MessageFactory.GetMessage(MessageCode.FIRMWARE_UPDATE_FAIL)))}\"}}");
			}
			base.OnClosing(e);
		}
		private static string GetXmlDataProviderString(XmlDataProvider xmlDataProvider, string xpath)
		{
			return (xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText) ?? string.Empty;
		}
	}
}
