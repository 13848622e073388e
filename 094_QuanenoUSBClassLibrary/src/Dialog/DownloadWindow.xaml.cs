/*
 * Shows download progress in a WPF window backed by DownloadWindowViewModel, with captions taken
 * from a built-in string table for each culture. The owner may be a WPF Window or a Windows Forms
 * control. Progress arrives through ChangedValue, which maps each status to its localized caption.
 * When the window is cancellable, a user close cancels the token and keeps the window open, and
 * only EnforceClose really closes it. Otherwise the system menu is removed. Closing disposes the
 * view model.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using Quaneno.Util;
using Quaneno.USBClassLibrary.Dialog.ProgressDialog;

namespace Quaneno.USBClassLibrary.Dialog
{
	/// <summary>
	/// DownloadWindow.xaml 的互動邏輯
	/// </summary>
	internal partial class DownloadWindow : Window
	{
		public bool IsEnforceClose { get; private set; }
		public DownloadWindow(IDevice device, object owner, bool canClose = false, CancellationTokenSource cancellationTokenSource = null)
		{
			this.VM = new DownloadWindowViewModel(canClose, cancellationTokenSource);

			this.InitializeComponent();
			InitializeLanguage();
			this.DataContext = VM;

			// The initial caption comes from the PREPARE key and is looked up after
			// InitializeLanguage, so ResourceDictionary is already set.
			this.VM.ProgressDisplay = $"{ GetResourceDictionaryString(this.ResourceDictionary, $"{DownloadStatus.Prepare}".ToUpper())}";

			if (owner is Window win) this.Owner = win;
			// A Windows Forms owner is not a WPF Window, so ownership is set through its native
			// handle instead.
			if (owner is System.Windows.Forms.Control con)
			{
				var hp = new WindowInteropHelper(this);
				hp.Owner = con.Handle;
			}
		}

		protected ResourceDictionary ResourceDictionary { get; private set; }
		private void InitializeLanguage()
		{
			var dict = new Dictionary<string, ResourceDictionary>()
			{
				{"en-US", new ResourceDictionary {
					{ "CANCEL", "Cancel" },
					{ "TOTAL", "Total" },
					{ "TITLE", "Downloading" },
					{ "PREPARE", "Prepare" },
					{ "ERASE", "Erase" },
					{ "DOWNLOAD", "Download" },
					{ "VERIFY", "Verify" },
				}},
				{"zh-CN", new ResourceDictionary {
					{ "CANCEL", "取消" },
					{ "TOTAL", "全部" },
					{ "TITLE", "下载中" },
					{ "PREPARE", "准备中" },
					{ "ERASE", "抹除中" },
					{ "DOWNLOAD", "下载中" },
					{ "VERIFY", "验证中" },
				}},
				{"zh-TW", new ResourceDictionary {
					{ "CANCEL", "取消" },
					{ "TOTAL", "全部" },
					{ "TITLE", "下載中" },
					{ "PREPARE", "準備中" },
					{ "ERASE", "清除中" },
					{ "DOWNLOAD", "下載中" },
					{ "VERIFY", "驗證中" },
				}},
			};
			var culture = Thread.CurrentThread.CurrentCulture;
			// Any culture other than en-US, zh-CN or zh-TW falls back to English; for example,
			// fr-FR gets the en-US table.
			if (!dict.ContainsKey(culture.Name)) culture = new CultureInfo("en-US");
			this.ResourceDictionary = dict[culture.Name];
			// Merging the table makes its keys usable as resources from XAML, and the title is set
			// directly from the same table.
			this.Resources.MergedDictionaries.Add(ResourceDictionary);
			this.SetValue(TitleProperty, ResourceDictionary["TITLE"]);
		}
		private static object GetResourceDictionaryString(IDictionary resourceDictionary, string key)
		{
			// A missing key returns an empty string instead of throwing, which lets ChangedValue
			// fall back to the status description.
			if (!resourceDictionary.Contains(key)) return string.Empty;
			return resourceDictionary[key];

		}
		DownloadWindowViewModel VM { get; }
		public void ChangedValue(ProgressEventArgs e)
		{
			// The status name is upper-cased to form the key; for example, a status printed as
			// Verify becomes VERIFY and is shown as Verify, 验证中 or 驗證中 depending on culture.
			var string_value = $"{GetResourceDictionaryString(this.ResourceDictionary, $"{e.Status}".ToUpper())}";
			if (string.IsNullOrEmpty(string_value)) string_value = e.Status.GetDescription();
			VM.ProgressDisplay = string_value;
			// The view model caps both values at 100.
			VM.ProgressValue = e.StatusValue;
			VM.TotalValue = e.TotalValue;
		}
		protected override void OnSourceInitialized(EventArgs e)
		{
			var hwnd = new WindowInteropHelper(this).Handle;

			// A cancellable window gets the dialog-frame extended style, which SetWindowPos then
			// applies. The window also receives two messages, and four of its system-menu entries
			// are changed by command id.
			if (VM.CanClose)
			{
				var extendedStyle = ImportUtility.GetWindowLong(hwnd, GWL.GWL_EXSTYLE);
				ImportUtility.SetWindowLong(hwnd, GWL.GWL_EXSTYLE, extendedStyle | (int)WindowStylesEx.WS_EX_DLGMODALFRAME);
				ImportUtility.SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, uint.Parse("27", NumberStyles.HexNumber));
				ImportUtility.SendMessage(hwnd, 128, new IntPtr(1), IntPtr.Zero);
				ImportUtility.SendMessage(hwnd, 128, IntPtr.Zero, IntPtr.Zero);

				var sys_menu = ImportUtility.GetSystemMenu(hwnd, false);
				ImportUtility.EnableMenuItem(sys_menu, 61440u, 3);
				ImportUtility.EnableMenuItem(sys_menu, 61488u, 3);
				ImportUtility.EnableMenuItem(sys_menu, 61472u, 3);
				ImportUtility.EnableMenuItem(sys_menu, 61728u, 3);
			}
			else
			{
				// A window that cannot be closed loses WS_SYSMENU, which removes its title-bar
				// buttons.
				var extendedStyle = ImportUtility.GetWindowLong(hwnd, GWL.GWL_STYLE);
				ImportUtility.SetWindowLong(hwnd, GWL.GWL_STYLE, extendedStyle & ~(int)WindowStyles.WS_SYSMENU);
			}
			base.OnSourceInitialized(e);
		}
		/// <summary>
		/// The flag is set first so that OnClosing lets this close go through instead of turning it
		/// into a cancel.
		/// </summary>
		public void EnforceClose()
		{
			IsEnforceClose = true;
			this.Close();
		}
		protected override void OnClosing(CancelEventArgs e)
		{
			// When the window is cancellable, a user close only requests cancellation, and the
			// window stays open until the caller calls EnforceClose.
			if (VM.CanClose && !IsEnforceClose)
			{
				VM.Cancel();
				e.Cancel = true;
			}
			base.OnClosing(e);
		}
		protected override void OnClosed(EventArgs e)
		{
			// The token source is disposed only if the view model created it.
			VM.Dispose();
			base.OnClosed(e);
		}
	}
}
