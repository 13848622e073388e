/*
 * Runs a demo file generator on a background thread while a modal progress window, owned by the
 * main form, blocks the caller. Progress updates and window closing go back through the dispatcher
 * captured in the static constructor. After generation, the output is copied to the demo path,
 * QWriter is launched with it and OnFinished reports success. An exception reports its message
 * instead, and the finally block closes the dialog, clears the generator's files and resets
 * OnDownloading.
 */
using Quaneno.Audio.Encode;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Util;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Quaneno.QSound.Service
{
	class DownloadService
	{
		static DownloadService()
		{
			// Whichever thread first touches the class supplies this dispatcher, and the worker
			// routes window updates through it.
			Dispatcher = Dispatcher.CurrentDispatcher;

			if (!Directory.Exists(ApplicationInfo.TempFolder))
				Directory.CreateDirectory(ApplicationInfo.TempFolder);
		}

		public DownloadService() { }

		public static event Action<string, bool> OnFinished;

		public static bool OnDownloading { get; private set; }

		private static Dispatcher Dispatcher { get; }

		private static Window CreateWindow(Window win)
		{
			WindowInteropHelper helper = new WindowInteropHelper(win);
			// Setting the owner to the main form's handle ties the WPF dialog to that form.
			helper.Owner = FormSingleton.MainForm.Handle;

			return win;
		}

		public static void Download(IDemoFileGenerator demoGenerator)
		{
			ProgressWindowViewModel vm = new ProgressWindowViewModel();
			Window dialog = CreateWindow(new ProgressWindow() { DataContext = vm });

			// The caller's culture is reapplied on the worker so formatting and resources match
			// the UI thread.
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;

			Thread t = new Thread(new ThreadStart(() =>
			{
				Thread.CurrentThread.CurrentCulture = ci;
				Thread.CurrentThread.CurrentUICulture = ci;

				try
				{
					OnDownloading = true;
					if (!VoiceEncodeManager.IsFileSupport(demoGenerator.GenerateFileConfig))
					{
						// An unsupported config returns without raising OnFinished, though the
						// finally block still runs.
						return;
					}

					demoGenerator.ProgressChange += count => Dispatcher.Invoke(() => vm.ProgressValue = count);

					demoGenerator.Generate(TempFileManager.RequestTempFilePath("qc"));

					Dispatcher.Invoke(() => dialog.Close());

					File.Copy(demoGenerator.BIN, ApplicationInfo.DemoPath, true);

					Dispatcher.BeginInvoke((System.Action)(() => InvokeQWriter()));
					Dispatcher.BeginInvoke((System.Action)(() => OnFinished?.Invoke(string.Empty, true)));
				}
				catch (Exception ex)
				{
					Dispatcher.BeginInvoke((System.Action)(() => OnFinished?.Invoke(ex.Message, false)));
				}
				finally
				{
					Dispatcher.Invoke(dialog.Close);

					demoGenerator.ClearFiles();

					OnDownloading = false;
				}
			}))
			{
				IsBackground = true
			};

			t.Start();
			// ShowDialog pumps messages until the worker closes the window, so the worker's Invoke
			// calls can complete even if they are queued before the dialog appears.
			dialog.ShowDialog();
		}

		private static void InvokeQWriter()
		{
			IToolInfo info = ToolInfoManager.GetInfo(ToolId.QWriter);
			if (info != null)
			{
				// Versions below 2.70 get message M0011 instead of being launched.
				if (info.Version.CompareTo(2, 70) < 0)
				{
					MessageService.Show("M0011");
				}
				else
				{
					info.Invoke(new DefaultInvokeParameter(new string[] { ApplicationInfo.DemoPath }));
				}
			}
			else
			{
				MessageService.Show("M0014");
			}
		}
	}
}
