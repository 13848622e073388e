/*
 * Sends the updater's FTP requests: checking that a server folder exists, listing its file names,
 * and downloading one file either directly or in a BackgroundWorker with progress. Every request
 * is built by Create from an FtpConnectInfo's credentials, with a 10-second timeout, binary
 * transfer and no kept connection. The background download first asks the server for the file
 * size, then copies the file in 8192-byte blocks and reports percent done. It deletes the partial
 * file if it is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using AutoUpdate.Model;

namespace AutoUpdate.Service
{
    /// <summary>
    /// FTP requests to the update server.
    /// </summary>
    internal class FtpRequest
    {
        /// <summary>
        /// In milliseconds, as FtpWebRequest.Timeout expects, so each request waits at most 10
        /// seconds for a response.
        /// </summary>
        private const int TIMEOUT = 10000;

        /// <summary>
        /// Lists the folder. The server's answer comes back (ActionNotTakenFileUnavailable when the
        /// folder is not there); a server that cannot be reached throws.
        /// </summary>
        public FtpStatusCode CheckDirectory(FtpConnectInfo info)
        {
            try
            {
                using (var response = (FtpWebResponse)Create(info.Address, info, WebRequestMethods.Ftp.ListDirectory).GetResponse())
                {
                    return response.StatusCode;
                }
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError && ex.Response is FtpWebResponse response)
            {
                // A protocol error still carries the server's reply, so its status code is
                // returned instead of throwing; other WebExceptions, such as timeouts or
                // unreachable hosts, propagate to the caller.
                return response.StatusCode;
            }
        }

        /// <summary>
        /// The file names in the folder; none when it cannot be listed.
        /// </summary>
        public List<string> GetFileList(FtpConnectInfo info)
        {
            var list = new List<string>();
            try
            {
                using (var response = Create(info.Address, info, WebRequestMethods.Ftp.ListDirectory).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Blank lines are skipped, and Path.GetFileName keeps only the last path
                        // part, so "dir/App 1.2.exe" becomes "App 1.2.exe".
                        if (!string.IsNullOrWhiteSpace(line)) list.Add(Path.GetFileName(line.Trim()));
                    }
                }
            }
            catch (WebException)
            {
            }
            // After a WebException this holds whatever lines were read before it, possibly none.
            return list;
        }

        /// <summary>
        /// Downloads one file; false when it fails.
        /// </summary>
        public bool DownloadFile(string localPath, string uri, FtpConnectInfo info)
        {
            try
            {
                using (var response = Create(uri, info, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (var source = response.GetResponseStream())
                using (var target = File.Create(localPath))
                {
                    source.CopyTo(target);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception gives false, whether it comes from the connection or from creating
                // the local file.
                return false;
            }
        }

        /// <summary>
        /// Background download of e.Argument (a DownloadFileInfo) with progress in percent; the
        /// result is true when the whole file arrived and the worker was not cancelled (e.Cancel stays
        /// unset, as the completion handler reads the result).
        /// </summary>
        public void DownloadFileBackground_DoWork(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker;
            var download = (DownloadFileInfo)e.Argument;
            var uri = download.FtpInfo.Address + download.AppInfo.ExeName;
            // Set first so that the cancel path and any early exit report failure.
            e.Result = false;
            var isCancelled = false;

            try
            {
                long size;
                using (var response = Create(uri, download.FtpInfo, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                {
                    // If the server gives no usable size (zero or less), the download still runs
                    // but no progress is reported.
                    size = response.ContentLength;
                }

                using (var response = Create(uri, download.FtpInfo, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (var source = response.GetResponseStream())
                using (var target = File.Create(download.FilePath))
                {
                    var buffer = new byte[8192];
                    long total = 0;
                    int count;
                    while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Checked before each block is written, so the block just read is
                        // discarded when the worker is cancelled.
                        if (worker != null && worker.CancellationPending)
                        {
                            isCancelled = true;
                            break;
                        }
                        target.Write(buffer, 0, count);
                        total += count;
                        // Computed in long so large files don't overflow; e.g. 8192 of 100000
                        // bytes gives 8192*100/100000 = 8 percent.
                        if (size > 0) worker?.ReportProgress((int)(total * 100 / size));
                    }
                }

                if (isCancelled)
                {
                    // Deleted only after the using blocks have closed the file, and e.Result stays
                    // false.
                    File.Delete(download.FilePath);
                    return;
                }
                e.Result = true;
            }
            catch (Exception)
            {
                e.Result = false;
            }
        }

        private static FtpWebRequest Create(string uri, FtpConnectInfo info, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential(info.UserName, info.Password);
            request.Timeout = TIMEOUT;
            request.UseBinary = true;
            // Each request opens its own connection and closes it once the response is disposed.
            request.KeepAlive = false;
            return request;
        }
    }
}
