/*
 * Runs blocking FTP operations for the bug-list update: a connection probe, a folder listing and a
 * file download. The listing and the download each run their request on a BackgroundWorker while a
 * modal view is shown. The worker's completion handler closes that view, so ShowDialog returns
 * only after the work ends, and the caller then reads what the worker produced. Network errors are
 * swallowed and surface as an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;

namespace Quaneno.Web.Plugin
{
	internal static class FTPService 
	{
        /// <summary>
        /// Sends PWD with a 2-second timeout and returns true when a response arrives with any
        /// status other than ActionNotTakenFileUnavailable. GetResponse throws on FTP error
        /// replies, and any exception yields false.
        /// </summary>
        internal static bool CheckFtpServer(string address, string userName, string password)
        {
            try
            {
                if (WebRequest.Create(address) is FtpWebRequest request)
                {
                    request.Method = "PWD";
                    request.Credentials = new NetworkCredential(userName, password);
                    request.KeepAlive = false;
                    request.Timeout = 2000;
                    if (request.GetResponse() is FtpWebResponse response)
                    {
                        response.Close();
                        return response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the names from an NLST listing, one per line; a failure keeps whatever was read
        /// so far, possibly nothing. setTimeout applies a 2-second timeout, otherwise the request
        /// default holds. The list is filled on the worker thread and returned only after the
        /// dialog closes.
        /// </summary>
        internal static List<string> GetFtpFolderFiles(string folderAddress, string userName, string password, bool setTimeout, bool showConnect)
        {
            List<string> files = new List<string>();
            var internet = new View.InternetConnecting(showConnect);
            var bw = new BackgroundWorker {WorkerReportsProgress = true};
            bw.DoWork += (sender, args) =>
            {
                try
                {
                    if (WebRequest.Create(folderAddress) is FtpWebRequest request)
                    {
                        request.Method = "NLST";
                        request.Credentials = new NetworkCredential(userName, password);
                        request.UsePassive = true;
                        request.UseBinary = true;
                        request.KeepAlive = false;
                        if (setTimeout)
                        {
                            request.Timeout = 2000;
                        }
                        if (request.GetResponse() is FtpWebResponse response)
                        {
                            Stream stream = response.GetResponseStream();
                            StreamReader sr = new StreamReader(stream);
                            while (!sr.EndOfStream)
                            {
                                files.Add(sr.ReadLine());
                            }

                            Thread.Sleep(500);
                            sr.Close();
                            stream.Close();
                            response.Close();
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            };
            // Closing the dialog is what releases the ShowDialog call below.
            bw.RunWorkerCompleted += (sender, args) => { internet.Close(); };
            bw.RunWorkerAsync();
            internet.ShowDialog();
            return files;
        }

        /// <summary>
        /// Saves ftpFilePath into localDownloadFolder under the same file name, creating the folder
        /// if needed, and returns true only if the whole stream was copied. A first request reads
        /// the file size, which must be positive both to proceed and to scale progress; a second
        /// request fetches the content.
        /// </summary>
        internal static bool DownloadFtpFile(string userName, string password, string ftpFilePath, string localDownloadFolder, bool showConnect)
        {
            bool result = false;
            string fileName = Path.GetFileName(ftpFilePath);
            if (!Directory.Exists(localDownloadFolder))
            {
                Directory.CreateDirectory(localDownloadFolder);
            }
            string downloadPath = Path.Combine(localDownloadFolder, fileName);
            var internet = new View.InternetProgress(showConnect);
            var bw = new BackgroundWorker { WorkerReportsProgress = true };
            bw.ProgressChanged += (sender, args) => { internet.ProgressValue = args.ProgressPercentage; };
            bw.DoWork += (sender, args) =>
            {
                try
                {
                    FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpFilePath);
                    request.Credentials = new NetworkCredential(userName, password);
                    request.UsePassive = true;
                    request.UseBinary = true;
                    request.Method = WebRequestMethods.Ftp.GetFileSize;
                    request.KeepAlive = true;
                    WebResponse sizeResponse = request.GetResponse();
                    int fileSize = (int)sizeResponse.ContentLength;
                    sizeResponse.Close();

                    if (fileSize <= 0)
                    {
                        args.Result = false;
                        return;
                    }
                    request = (FtpWebRequest)WebRequest.Create(ftpFilePath);
                    request.Credentials = new NetworkCredential(userName, password);
                    request.UsePassive = true;
                    request.UseBinary = true;
                    request.Method = WebRequestMethods.Ftp.DownloadFile;
                    request.KeepAlive = false;

                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    Stream stream = response.GetResponseStream();
                    using (FileStream fileStream = new FileStream(downloadPath, FileMode.Create, FileAccess.Write))
                    {
                        Thread.Sleep(300);
                        // bits is the percentage per 2048-byte buffer. Example: an 8192-byte file
                        // gives 4 buffers and bits 25; progress starts at 25 and is reported as
                        // 50, 75 and 100, and the final empty read would give 125, clamped to 100.
                        // Short reads make the figure an estimate.
                        double bits = 100D / (fileSize / 2048D);
                        byte[] buffer = new byte[2048];
                        double progress = bits;
                        int bytesRead = stream.Read(buffer, 0, 2048);
                        while (bytesRead > 0)
                        {
                            fileStream.Write(buffer, 0, bytesRead);
                            bytesRead = stream.Read(buffer, 0, 2048);

                            progress += bits;
                            if (progress > 100) progress = 100;
                            bw.ReportProgress((int)progress);
                        }
                    }

                    stream.Close();
                    response.Close();
                    args.Result = true;
                }
                catch (Exception)
                {
                    args.Result = false;
                }
            };
            bw.RunWorkerCompleted += (sender, args) =>
            {
                internet.Close();
                // Every path through DoWork, including its catch, sets a bool Result, so this cast
                // has a value; result is read by the caller after ShowDialog returns.
                result = (bool)args.Result;
            };

            bw.RunWorkerAsync();
            internet.ShowDialog();

            return result;
        }

	}

    
}
