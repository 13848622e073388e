/*
 * Runs an external adapter executable as a child process and swaps raw bytes with it: requests go
 * to its standard input and replies come back from its standard output, each through a binary
 * stream wrapper. Open must succeed before Read, Write or Close, which otherwise throw
 * InvalidOperationException.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NxpWriter.Domain
{
	internal class IceAdapterAgent
	{
		private const int WAIT_FOR_EXIT_MS = 3000;
		private static readonly string ICE_AGENT_NOT_OPENED = "ICE Agent is not opened";

		private readonly Process _process = new Process();
		private BinaryReader _reader;
		private BinaryWriter _writer;

		public IceAdapterAgent()
		{
			ProcessStartInfo startInfo = _process.StartInfo;
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = true;
			startInfo.RedirectStandardOutput = true;
			startInfo.RedirectStandardInput = true;
			startInfo.RedirectStandardError = true;
		}

		/// <summary>
		/// Returns false instead of throwing when the process cannot be started; the working
		/// directory is set to the executable's own folder.
		/// </summary>
		public bool Open(string adapterPath)
		{
			try
			{
				_process.StartInfo.FileName = adapterPath;
				_process.StartInfo.WorkingDirectory = Path.GetDirectoryName(adapterPath);
				_process.Start();

				_reader = new BinaryReader(_process.StandardOutput.BaseStream);
				_writer = new BinaryWriter(_process.StandardInput.BaseStream);
			}
			catch
			{
				return false;
			}

			return true;
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (_reader == null)
			{
				throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
			}

			// May return fewer than count bytes, whatever the stream delivers on this call; zero
			// means the child's output has ended.
			return _reader.Read(buffer, offset, count);
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			if (_writer == null)
			{
				throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
			}

			_writer.Write(buffer, offset, count);
			// Flushing each write pushes the whole request to the child before the caller blocks
			// on the reply.
			_writer.Flush();
		}

		public int Close()
		{
			if (_reader == null)
			{
				throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
			}

			// Closing standard input tells the child no more requests follow; ExitCode throws
			// InvalidOperationException if the process has not exited within the wait.
			_process.StandardInput.Close();
			_process.WaitForExit(WAIT_FOR_EXIT_MS);

			return _process.ExitCode;
		}
	}
}
