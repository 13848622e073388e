/*
 * Starts a session from command-line arguments and takes one of three paths: a pending .arg file
 * runs the legacy builder, bypass mode builds without a window, and otherwise an update check runs
 * and the WPF main window opens. All paths share one ProjectModel and Project, and only the window
 * path swaps the windowless view model for the window one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Quaneno.Assembly.UI.CommandLine;
using Quaneno.Assembly.UI.Core;
using Quaneno.Assembly.UI.Gui;
using Quaneno.Assembly.UI.Model;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Core.Getopt;
using Quaneno.Tools;

namespace Quaneno.Assembly.UI
{
	public class Runner
	{
		private IMessageWriter _mw;

		public Runner(IMessageWriter mw)
		{
			_mw = mw;
		}

		public int Run(string[] args)
		{
			ProjectModel projectModel = new ProjectModel();
			Project project = new Project(_mw, projectModel);
			project.ViewModel = new NotWindowViewModel(projectModel);

			// Every argument gets a leading space, so ["/a", "b"] becomes " /a b", and no
			// arguments give an empty string.
			var origArg = args.Aggregate(string.Empty, (current, s) => current + " " + s);
			projectModel.OrigCommandArg = origArg;

			if (args.Length != 0)
			{
				OldFormatCommandParser oldCommandParser = new OldFormatCommandParser(args, project);
				oldCommandParser.Parse();
			}

			// A pending Zennonix.arg takes priority over everything else. Its options are parsed on
			// top of the command line, and the legacy builder runs instead of the UI.
			if (MoveArgFile())
			{
				// MoveArgFile has already moved the file into OldVersion, so ReadArgConfig reads
				// it from there.
				OldFormatCommandParser oldCommandParser = new OldFormatCommandParser(ReadArgConfig(), project);
				oldCommandParser.Parse();

                OldZennonixBuilder.Invoke(project.Data);

				return 0;
			}
			else if (projectModel.Bypass)
			{
				project.Build();
				project.Wait();
				return 0;
			}

			InvokeCheckUpdate();

			ProjectViewModel viewModel = new ProjectViewModel(project, projectModel);
			project.ViewModel = viewModel;
			MainWindow mainWindow = new MainWindow();
			mainWindow.DataContext = viewModel;

			Application app = new Application();
			app.Run(mainWindow);
			return 0;
		}

        private static void InvokeCheckUpdate()
		{
			var toolInfo = ToolInfoManager.GetInfo(ToolId.AutoUpdater);
			if (toolInfo == null)
				return;

			var zennonixInfo = ToolInfoManager.GetInfo(ToolId.ZennonixX2);
			if (zennonixInfo == null)
				return;

			var modulePath = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetAssembly(typeof(Runner)).CodeBase).LocalPath);

			// The update check runs only when the registered install directory begins with this
			// assembly's folder.
			if (!zennonixInfo.InstallDir.StartsWith(modulePath))
				return;

			AutoUpdateInvokeParameter param = new AutoUpdateInvokeParameter(GlobalAssemblyInfo.QuanenoShortProductName + " [Build " + GlobalAssemblyInfo.QuanenoBuild + "." + GlobalAssemblyInfo.QuanenoRevision + "]", null);
			toolInfo.Invoke(param);
		}

		/// <summary>
		/// Returns true when a .arg file sits in the base directory, after deleting any copy in
		/// OldVersion and moving the new one there, so the same file is not picked up on the next
		/// run.
		/// </summary>
		private static bool MoveArgFile()
		{
            string newArg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory , "Zennonix.arg");
            string oldArg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OldVersion", "Zennonix.arg");

            if (File.Exists(newArg))
            {
                File.Delete(oldArg);
                File.Move(newArg, oldArg);

                return true;
            }

			return false;
		}

		private static string[] ReadArgConfig()
        {
            string oldArg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OldVersion", "Zennonix.arg");

            if (File.Exists(oldArg))
            {
                // Only the first line is used; it is split on '/' and each piece gets its slash
                // back, so "/a x/b" yields "/a x" and "/b".
                var lines = File.ReadAllLines(oldArg)[0].Split(new char[] { '/' },StringSplitOptions.RemoveEmptyEntries);

                for(int i = 0; i < lines.Length; i++)
                {
                    lines[i] = "/" + lines[i];
                }
                return lines;
            }

			return new string[0];
		}
	}
}
