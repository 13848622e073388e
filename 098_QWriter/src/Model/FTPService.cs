/*
 * Talks to an FTP server through FtpWebRequest in three ways: a credential and reachability check,
 * a folder listing, and a download of one file with progress. The listing and the download each
 * run their request on a BackgroundWorker while a connect window is shown with ShowDialog. Each
 * worker closes that window from RunWorkerCompleted. Results go into a local list or flag, and the
 * method returns it once ShowDialog returns. Network failures are caught and become false or an
 * empty list instead of exceptions, except for local folder creation in the download.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Q_Writer.View;
using Quaneno.Web.Plugin.View;

namespace Q_Writer.Model
{
    internal static class FTPService
    {
        /// <summary>
        /// Returns true only when a PWD request with these credentials gets a response within 2000
        /// ms whose status is not 550 file-unavailable. A refused login, a timeout, or an address
        /// that does not produce an FtpWebRequest all give false.
        /// </summary>
        internal static bool CheckFtpServer(string address, string userName, string password)
        {
            try
            {
                if (WebRequest.Create(address) is FtpWebRequest ftpWebRequest)
                {
                    ftpWebRequest.Method = "PWD";
                    ftpWebRequest.Credentials = new NetworkCredential(userName, password);
                    // Closes the control connection after this single command, so the check leaves
                    // no connection open.
                    ftpWebRequest.KeepAlive = false;
                    ftpWebRequest.Timeout = 2000;
                    if (ftpWebRequest.GetResponse() is FtpWebResponse response)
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
        /// Returns the bare names from an NLST listing of folderAddress, one entry per line.
        /// Exceptions are dropped, so on failure the list is empty or holds the lines read before
        /// the error. setTimeout limits the request to 2000 ms; otherwise FtpWebRequest's default
        /// timeout applies.
        /// </summary>
        internal static List<string> GetFtpFolderFiles(string folderAddress, string userName, string password, bool setTimeout, bool showConnect)
        {
            var myList = new List<string>();
            var connect = new InternetConnecting(showConnect);
            var bw = new BackgroundWorker {WorkerReportsProgress = true};

            bw.DoWork += (sender, args) =>
            {
                try
                {
                    if (WebRequest.Create(folderAddress) is FtpWebRequest ftpWebRequest)
                    {
                        ftpWebRequest.Method = "NLST";
                        ftpWebRequest.Credentials = new NetworkCredential(userName, password);
                        ftpWebRequest.UsePassive = true;
                        ftpWebRequest.UseBinary = true;
                        ftpWebRequest.KeepAlive = false;
                        if (setTimeout)
                        {
                            ftpWebRequest.Timeout = 2000;
                        }

                        if (ftpWebRequest.GetResponse() is FtpWebResponse response)
                        {
                            var stream = response.GetResponseStream();
                            var sr = new StreamReader(stream);

                            while (!sr.EndOfStream)
                            {
                                myList.Add(sr.ReadLine());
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
                    //ignored
                }
            };

            bw.RunWorkerCompleted += (sender, args) => { connect.Close(); };
            // The worker must be started before connect.ShowDialog, which is where this method
            // waits. When this runs on the UI thread, RunWorkerCompleted is posted back to that
            // thread, so it closes the window only once the dialog is pumping messages. As a
            // result, myList is fully filled by the time it is returned.
            bw.RunWorkerAsync();
            connect.ShowDialog();

            return myList;
        }

        /// <summary>
        /// Saves ftpFilePath into localDownloadFolder under the same file name, overwriting any
        /// existing file. Returns true only when the whole RETR stream was copied.
        /// </summary>
        internal static bool DownloadFtpFile(string userName, string password, string ftpFilePath, string localDownloadFolder, bool showConnect)
        {
            var result = false;
           
            var fileName = Path.GetFileName(ftpFilePath);
            // This runs outside the worker's try block, so a failure to create the folder reaches
            // the caller as an exception.
            if (!Directory.Exists(localDownloadFolder))
            {
                Directory.CreateDirectory(localDownloadFolder);
            }
            var downloadPath = Path.Combine(localDownloadFolder, fileName);
            var connect = new InternetProgress(showConnect);
            var bw = new BackgroundWorker {WorkerReportsProgress = true};
            // When the worker is started from the UI thread, ProgressChanged is raised on that
            // thread, so it can set the window's ProgressValue directly.
            bw.ProgressChanged += (sender, args) => { connect.ProgressValue = args.ProgressPercentage; };
            bw.DoWork += (sender, args) =>
                         {
                             try
                             {
                                 var creq = (FtpWebRequest) WebRequest.Create(ftpFilePath);
                                 creq.Credentials = new NetworkCredential(userName, password);
                                 creq.UsePassive = true;
                                 creq.UseBinary = true;
                                 // A SIZE request fetches the length before downloading. A
                                 // zero-length file, or a server that reports no size (-1), ends
                                 // the download as failed before any local file is created.
                                 creq.Method = "SIZE";
                                 creq.KeepAlive = true;
                                 var totalSize = (int)creq.GetResponse().ContentLength;
                                 if (totalSize <= 0)
                                 {
                                     args.Result = false;
                                     return;
                                 }
                            
                                 var req = (FtpWebRequest) WebRequest.Create(ftpFilePath);
                                 req.Credentials = new NetworkCredential(userName, password);
                                 req.UsePassive = true;
                                 req.UseBinary = true;
                                 req.Method = "RETR";
                                 req.KeepAlive = false;
                                 var resp = (FtpWebResponse) req.GetResponse();
                                 var stream = resp.GetResponseStream();
                                 using (var outputStream = new FileStream(downloadPath, FileMode.Create, FileAccess.Write))
                                 {
                                     Thread.Sleep(300);
                                     // step is the percentage added per 2048-byte chunk. For a
                                     // 10240-byte file there are 5 chunks, so step is 20.
                                     // tempPercent starts at one step and each pass reports after
                                     // reading the next chunk, giving 40, 60, 80, 100, then 120
                                     // clamped to 100.
                                     var step = 100.00 / (totalSize / 2048.00);
                                     var buffer = new byte[2048];
                                     var tempPercent = step;
                                     var readCount = stream.Read(buffer, 0, 2048);
                                     while (readCount > 0)
                                     {
                                         outputStream.Write(buffer, 0, readCount);
                                         readCount = stream.Read(buffer, 0, 2048);
                                         tempPercent += step;
                                         if (tempPercent > 100.00)
                                         {
                                             tempPercent = 100.00;
                                         }
                                         bw.ReportProgress((int) tempPercent);
                                     }
                                 }
                                
                                 stream.Close();
                                 resp.Close();

                                 // This is reached only after the loop ends on a zero-length read,
                                 // so true means the stream was copied to its end.
                                 args.Result = true;
                             }
                             catch (Exception)
                             {
                                 args.Result = false;
                             }
                         };

            bw.RunWorkerCompleted += (sender, args) =>
                                     {
                                         connect.Close();
                                         // DoWork sets args.Result on every path, so the cast
                                         // always has a bool to unbox. This flag is what the
                                         // method returns after ShowDialog.
                                         result = (bool) args.Result;
                                     };
            bw.RunWorkerAsync();
            connect.ShowDialog();

            return result;
        }
    }
}
