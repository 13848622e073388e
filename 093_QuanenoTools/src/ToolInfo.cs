/*
 * Describes one tool (id, install directory, executable, version) and launches and controls a
 * single process for it. Invoke starts the process through an AbstractInvokeParameter that decides
 * which executable to use, its arguments and its output handling. The started process is kept in
 * _process until the Exited handler or Dispose closes it and clears the field. HasExited, Kill,
 * WaitForExit and SetForegroundWindow all act on that field.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Quaneno.Tools
{
	internal class ToolInfo : IToolInfo, IDisposable
	{
		const int WS_SHOWNORMAL = 1;

		[DllImport("User32.dll")]
		static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("User32.dll")]
		static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

		int _exitCode;

		Process _process;

		public ToolInfo(ToolId id)
		{
			InstallDir = string.Empty;
			ExecutableName = string.Empty;
			Version = new Core.ProductVersion("0", "00", "0", "00");
			Id = id;
		}

		/// <summary>
		/// The event is forwarded to the current process, so it can only be subscribed while a
		/// process from Invoke is still held.
		/// </summary>
		public event EventHandler ProcessExited
		{
			add
			{
				_process.Exited += value;
			}

			remove
			{
				_process.Exited -= value;
			}
		}

		public string ExecutableName { get; internal set; }

		public ToolId Id { get; }

		public string InstallDir { get; internal set; }

		public Core.ProductVersion Version { get; internal set; }

		public void Dispose()
		{
			if (_process != null)
			{
				lock (_process)
				{
					_process.Close();
					_process = null;
				}
			}
		}

		public bool Invoke()
		{
			return Invoke(new DefaultInvokeParameter());
		}

		/// <summary>
		/// Throws ArgumentException when the config does not support this tool id. Returns false
		/// when the chosen executable is missing or no arguments are produced, and true once the
		/// process has started.
		/// </summary>
		public virtual bool Invoke(AbstractInvokeParameter config)
		{
			if (!config.IsSupport(Id))
			{
				throw new ArgumentException("config type");
			}

			var exe = config.GetExecutableName(this);

			if (!System.IO.File.Exists(exe))
			{
				return false;
			}

			var fileArgs = config.GetCmdParam(Id, Version);
			if (null == fileArgs)
				return false;

			Process process = new Process();

			_process = process;

			process.StartInfo.FileName = exe;

			// Redirecting output requires UseShellExecute to be false, and each output line is
			// passed on to the config's StdOut or StdErr.
			process.StartInfo.RedirectStandardOutput = true;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.UseShellExecute = false;

			process.OutputDataReceived += (sender, args) => { config.StdOut(process, args.Data); };
			process.ErrorDataReceived += (sender, args) => { config.StdErr(process, args.Data); };

			process.StartInfo.Arguments = fileArgs;

			// This runs after the defaults above, so the config can override any start setting
			// before Start.
			config.SetupStartInfo(process.StartInfo);
			config.SetProcess(process);

			process.Start();
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
			process.EnableRaisingEvents = true;
			process.Exited += ProcessOnExited;

			return true;
		}

		public void Kill()
		{
			try
			{
				_process?.Kill();
			}
			catch
			{
				System.Diagnostics.Trace.TraceError("kill process error:");
			}
		}

		public void SetForegroundWindow()
		{
			ShowWindowAsync(_process.MainWindowHandle, WS_SHOWNORMAL);
			SetForegroundWindow(_process.MainWindowHandle);
		}

		public void WailForExit()
		{
			_process?.WaitForExit();
		}

		public void WaitForExit()
		{
			if (null == _process)
				return;

			lock (_process)
			{
				_process.WaitForExit();
			}
		}

		/// <summary>
		/// True both before any Invoke and after the Exited handler has cleared the process.
		/// </summary>
		public bool HasExited { get { return (_process == null || _process.HasExited); } }

		/// <summary>
		/// Records the exit code, then closes and clears the process so a later Invoke can start a
		/// fresh one.
		/// </summary>
		void ProcessOnExited(object sender, EventArgs eventArgs)
		{
			if (_process != null)
			{
				lock (_process)
				{
					_exitCode = _process.ExitCode;
					_process.Close();
					_process = null;
				}
			}
		}
	}
}
