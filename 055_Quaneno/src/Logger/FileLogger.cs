using System;
using System.IO;

namespace Quaneno.Logger
{
	/// <summary>
	/// A simple logger implementation that logs to a file
	/// </summary>
	class FileLogger : Logger
	{
		private readonly StreamWriter stream;

		public FileLogger(string filename)
		{
			// FileMode.Create truncates an existing file, so each logger instance starts a fresh
			// log.
			stream = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
		}

		protected override void Output(string message)
		{
			stream.WriteLine(message);
			// Flushing after every line keeps the file complete if the process dies, at the cost
			// of one write per message.
			stream.Flush();
		}

		/// <summary>
		/// Errors on close are swallowed so shutdown cannot fail because of the log file.
		/// </summary>
		protected override void Close()
		{
			try
			{
				stream.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
