/*
 * Relays file-system commands over a named pipe that this process serves to AdminWorker.exe, which
 * is started with the runas verb. The first command, and any command sent after the pipe drops,
 * calls Invoke first. Invoke creates the pipe, starts the worker with the pipe name as its
 * argument and waits up to 60 seconds for it to connect. Each command is newline-joined text sent
 * with a 4-byte length prefix, and the reply uses the same framing. Dispose sends bye, closes the
 * pipe and kills the worker if it is still running after 60 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace Quaneno.AdminProxy
{
	public class PipeCommandProxy : ICommandProxy, IDisposable
	{
		readonly ILogOutput log;
		string exe_path;
		string pipe_name;
		NamedPipeServerStream pipeServer = null;
		Process proc = null;


		public PipeCommandProxy(ILogOutput log = null)
		{
			if (log == null) {
				log = new NullLogOutput();
			}
			this.log = log;
			// A random suffix gives each instance its own pipe name, so several proxies do not
			// collide.
			pipe_name = "quaneno-" + Path.GetRandomFileName();
			string mpath = new Uri(GetType().Assembly.CodeBase).LocalPath;
			// The worker must sit in the same directory as this assembly, found by turning
			// CodeBase into a local path.
			this.exe_path = Path.Combine(Path.GetDirectoryName(mpath), "AdminWorker.exe");
		}

		public bool CopyDirectory(string sourceDir, string destinationDir, bool recursive)
		{
			string recur = recursive? "true" : "false";
			return SendCmd(string.Join("\n", new string[]{ApiStringConst.COPY_DIR, sourceDir, destinationDir, recur}));
		}

		public bool CopyFile(string src, string dest)
		{
			return SendCmd(string.Join("\n", new string[]{ApiStringConst.COPY_FILE, src, dest}));

		}
		public bool CreateDirectory(string path)
		{
			return SendCmd(string.Join("\n", new string[]{ApiStringConst.CREATE_DIR, path}));
		}

		public bool DeleteDirectory(string path, bool recursive)
		{
			// Joining an object array formats the bool with ToString as "True" or "False", unlike
			// the lowercase "true" and "false" that CopyDirectory sends.
			return SendCmd(string.Join("\n", new object[]{ApiStringConst.DELETE_DIR, path, recursive}));
		}

		public bool DeleteFile(string path)
		{
			return SendCmd(string.Join("\n", new string[]{ApiStringConst.DELETE_FILE, path}));
		}

		public void Dispose()
		{
			// All errors in both blocks are swallowed, so Dispose itself does not throw.
			try {
				if (pipeServer != null && pipeServer.IsConnected) {
					SendCmd(ApiStringConst.BYE);
				}
				if (pipeServer != null)
					pipeServer.Dispose();
			} catch {}
			try {
				// Gives the worker up to 60 seconds to exit after bye before killing it.
				if (proc != null && !proc.HasExited && !proc.WaitForExit(60000)) {
					proc.Kill ();
				}
			} catch {}
			pipeServer = null;
			proc = null;
		}
		
		public bool Invoke()
		{
			log.Write("start pipe server, waiting for the proxy of cmd.exe");
			using (Semaphore sem = new Semaphore(0,1)) {
				// Runs once a client connects and wakes Invoke by releasing the semaphore; the
				// catch covers a semaphore already disposed after Invoke has returned.
				AsyncCallback waitConnect = new AsyncCallback(result => {
					NamedPipeServerStream p = result.AsyncState as NamedPipeServerStream;
					p.EndWaitForConnection(result);
					try {
						sem.Release();
					} catch (ObjectDisposedException) {}
					bool flag = p.IsConnected;
					return;
				});
				// A single instance in asynchronous mode, so the connection wait runs while the
				// worker starts.
				this.pipeServer = new NamedPipeServerStream(pipe_name, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
				pipeServer.BeginWaitForConnection(waitConnect, pipeServer);
				ProcessStartInfo inf = new ProcessStartInfo();
				inf.FileName = exe_path;
				inf.Arguments = pipe_name;
				inf.UseShellExecute = true;
				// runas together with shell execute asks Windows to start the worker elevated; if
				// the user refuses the prompt, Start throws and the catch below handles it.
				inf.Verb = "runas";
				try {
					this.proc = Process.Start(inf);
					if (!sem.WaitOne(60000)) {
						log.Write("wait subprocess connect to pipe, timeout.");
						ConnectSelfToClosePipe();
						proc.Kill();
						pipeServer = null;
						proc = null;
						return false;
					}
					if (!pipeServer.IsConnected) {
						log.Write("wait subprocess connect to pipe, no connection");
						ConnectSelfToClosePipe();
						proc.Kill();
						pipeServer = null;
						proc = null;
						return false;
					}
					return true;
				} catch (Exception ex) {
					ConnectSelfToClosePipe();
					log.Write("ERROR when start subprocess as administrator: " + ex.Message);
					pipeServer = null;
					proc = null;
					Thread.Sleep(300);
					return false;
				}
			}
		}

		/// <summary>
		/// A throwaway client connects to complete the pending connection wait, so the callback
		/// does not stay outstanding once the pipe is dropped.
		/// </summary>
		void ConnectSelfToClosePipe()
		{
			try {
				using (var client = new NamedPipeClientStream(pipe_name)) {
					client.Connect();
				}
			} catch {}
		}

		bool SendCmd(string message)
		{
			// A dropped connection starts a new worker on the same pipe name.
			if (pipeServer == null || !pipeServer.IsConnected) {
				if (!this.Invoke()) {
					log.Write("invoke fail");
					return false;
				}
			}
			try {
				log.Write("send: " + message);
				byte[] lenBuf, receive;
				var buf = Encoding.UTF8.GetBytes(message);
				// Frame layout is a 4-byte length in host byte order from BitConverter, followed
				// by the UTF-8 text.
				lenBuf = BitConverter.GetBytes(buf.Length);
				pipeServer.Write(lenBuf, 0, 4);
				pipeServer.Write(buf, 0, buf.Length);
				pipeServer.Flush();
				lenBuf = new byte[4];
				// A read of zero bytes means the worker closed the pipe, so the command counts as
				// failed.
				if (pipeServer.Read(lenBuf, 0, 4) == 0) {
					return false;
				}
				int len = BitConverter.ToInt32(lenBuf, 0);
				receive = new byte[len];
				pipeServer.Read(receive, 0, len);
				string res = new UTF8Encoding(false).GetString(receive);
				log.Write("receive: " + res);
				// Success is judged only by the suffix, so any reply text ending in "ok" returns
				// true.
				if (res.EndsWith("ok")) {
					return true;
				} else {
					return false;
				}
			} catch (IOException ex) {
				log.Write("pipe IOException: " + ex.Message);
				return false;
			}
		}
	}
}
