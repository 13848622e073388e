/*
 * Tries each operation in-process through NormalProxy first. When that throws
 * UnauthorizedAccessException, it repeats the operation through PipeCommandProxy, whose first use
 * starts the worker. DeleteDirectory also retries on IOException. A failed retry is logged and
 * returned as false, while other exceptions from the first attempt reach the caller.
 */
using System;
using System.IO;

namespace Quaneno.AdminProxy
{
	public class RetryAdminProxy : ICommandProxy, IDisposable
	{
		PipeCommandProxy admin;
		ILogOutput log;
		NormalProxy normal;

		public RetryAdminProxy(ILogOutput log = null)
		{
			if (log == null) {
				log = new NullLogOutput();
			}
			this.log = log;
			normal = new NormalProxy();
			// The pipe proxy shares this log, and its worker is not started until a retry or
			// Invoke needs it.
			admin = new PipeCommandProxy(log);
		}

		public bool CopyDirectory(string sourceDir, string destinationDir, bool recursive)
		{
			try {
				// Only UnauthorizedAccessException leads to a retry; for example,
				// DirectoryNotFoundException for a missing source reaches the caller.
				return normal.CopyDirectory(sourceDir, destinationDir, recursive);
			} catch(UnauthorizedAccessException ex) {
				log.Write("UnauthorizedAccessException, retry with admin " + ex.Message);
				try {
					return admin.CopyDirectory(sourceDir, destinationDir, recursive);
				} catch(Exception ex2) {
					log.Write("retry and fail: " + ex2.Message);
				}
			}
			return false;
		}

		public bool CopyFile(string src, string dest)
		{
			try {
				return normal.CopyFile(src, dest);
			} catch (UnauthorizedAccessException ex) {
				log.Write("UnauthorizedAccessException, retry with admin " + ex.Message);
				try {
					return admin.CopyFile(src, dest);
				} catch (Exception ex2) {
					log.Write("retry and fail: " + ex2.Message);
				}
			}
			return false;
		}

		public bool CreateDirectory(string path)
		{
			try {
				return normal.CreateDirectory(path);
			} catch (UnauthorizedAccessException ex) {
				log.Write("UnauthorizedAccessException, retry with admin " + ex.Message);
				try {
					return admin.CreateDirectory(path);
				} catch (Exception ex2) {
					log.Write("retry and fail: " + ex2.Message);
				}
			}
			return false;
		}

		public bool DeleteDirectory(string path, bool recursive)
		{
			try {
				return normal.DeleteDirectory(path, recursive);
			} catch (IOException ex) {
				log.Write("IOException, retry with admin " + ex.Message);
				return DeleteDirectory_Retry (path, recursive);
			} catch (UnauthorizedAccessException ex) {
				log.Write("UnauthorizedAccessException, retry with admin " + ex.Message);
				return DeleteDirectory_Retry (path, recursive);
			}
		}

		public bool DeleteFile(string path)
		{
			try {
				return normal.DeleteFile(path);
			} catch (UnauthorizedAccessException ex) {
				log.Write("UnauthorizedAccessException, retry with admin " + ex.Message);
				try {
					return admin.DeleteFile(path);
				} catch (Exception ex2) {
					log.Write("retry and fail: " + ex2.Message);
				}
			}
			return false;
		}

		/// <summary>
		/// Only the pipe proxy holds resources, its pipe and worker process.
		/// </summary>
		public void Dispose()
		{
			admin.Dispose();
		}
		
		/// <summary>
		/// Starts the worker right away instead of on the first retry, and returns false if it did
		/// not connect.
		/// </summary>
		public bool Invoke()
		{
			return admin.Invoke();
		}

		/// <summary>
		/// Shared by both catch branches of DeleteDirectory; a false reply and an exception from
		/// the worker both give false.
		/// </summary>
		bool DeleteDirectory_Retry(string path, bool recursive)
		{
			try {
				return admin.DeleteDirectory(path, recursive);
			} catch (Exception ex2) {
				log.Write("retry and fail: " + ex2.Message);
			}
			return false;
		}
	}
}
