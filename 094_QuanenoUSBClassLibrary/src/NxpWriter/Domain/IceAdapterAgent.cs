/*
 * Runs an adapter executable as a hidden child process and exchanges raw bytes with it over
 * redirected standard input and output. Open must succeed before Read, Write or Close, which throw
 * InvalidOperationException while the reader or writer is unset. Each Write is flushed, so the
 * request reaches the process before the matching Read waits for the reply. Close ends the
 * exchange by closing standard input and waiting up to three seconds for the process to exit.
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
        private BinaryReader _reader;
        private BinaryWriter _writer;

        private readonly Process _process = new Process();

        public IceAdapterAgent()
        {
            _process.StartInfo.UseShellExecute = false;
            _process.StartInfo.CreateNoWindow = true;
            _process.StartInfo.RedirectStandardOutput = true;
            _process.StartInfo.RedirectStandardInput = true;
            _process.StartInfo.RedirectStandardError = true;
        }

        public bool Open(string adapterPath)
        {
            try
            {
                _process.StartInfo.FileName = adapterPath;
                _process.StartInfo.WorkingDirectory = Path.GetDirectoryName(adapterPath);
                _process.Start();
                // Starts reading standard error asynchronously, so that pipe keeps draining while
                // only standard output is read directly.
                _process.BeginErrorReadLine();

                _reader = new BinaryReader(_process.StandardOutput.BaseStream);
                _writer = new BinaryWriter(_process.StandardInput.BaseStream);
            }
            catch
            {
                _reader?.Close();
                _writer?.Close();
                _process.Close();
                return false;
            }
            return true;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            if (_reader == null)
                throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
            // Can return fewer bytes than requested, and returns 0 once the process has closed its
            // output.
            return _reader.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            if (_writer == null)
                throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
            _writer.Write(buffer, offset, count);
            _writer.Flush();
        }

        public int Close()
        {
            if (_reader == null)
                throw new InvalidOperationException(ICE_AGENT_NOT_OPENED);
            _process.StandardInput.Close();
            _process.WaitForExit(WAIT_FOR_EXIT_MS);
            return _process.ExitCode;
        }
    }
}
