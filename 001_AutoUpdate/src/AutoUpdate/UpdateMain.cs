/*
 * Checks an FTP server for a newer build of an installed application and, if the user accepts,
 * downloads the zipped installer, closes the running application, unzips and runs the installer,
 * and records the update time. StartUpCheck is the automatic path: CheckFTPServer picks a host and
 * sets the shared ftpAddress, HasNewVersion parses version data from server file names, FormUpdate
 * asks the user, and Update runs Download then RunInstall. CheckForUpdates is the manual path,
 * where FormCheckForUpdate does the work and returns a zip path. The static ftpAppInfo carries the
 * server build's details between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;

namespace AutoUpdate
{
    public static class UpdateMain
    {
        // FTP Server
        static string ftpIp = "ftp.updates.example"; 
        static string ftpDirectory = @"/DownLoad/Software/";
        /// <summary>
        /// Built once when the type loads. CheckFTPServer and CheckInternet rebuild it whenever
        /// they switch host, and every FTP call reads it, so a host change only takes effect
        /// through this field.
        /// </summary>
        static string ftpAddress = "ftp://" + ftpIp + ftpDirectory;
        static string ftpUserName = "<FTP_USER_NAME>";
        static string ftpPassword = @"<FTP_PASSWORD>";

        #region Store update info about ftp
        /// <summary>
        /// Details of the newest matching build on the server. HasNewVersion fills it through a ref
        /// argument and CheckForUpdates replaces it. RunInstall reads the application name from it
        /// rather than from a parameter, so it must be current before any install runs.
        /// </summary>
        public static AppInfo ftpAppInfo = new AppInfo();
        #endregion
        #region UI Progress
        static FormProgress progressform = null;
        #endregion

        private static Log logger;
        /// <summary>
        /// Log sink used by every failure path in this class. It is never created here, so it must
        /// be assigned before any method that can fail is called.
        /// </summary>
        public static Log log
        {
            get { return UpdateMain.logger; }
            set { UpdateMain.logger = value; }
        }

        /// <summary>
        /// CheckFTPServer must run first because it fixes ftpAddress, which the file listing inside
        /// HasNewVersion uses. The &amp;&amp; skips the version check entirely when the server
        /// check fails.
        /// </summary>
        public static void StartUpCheck(AppInfo appInfo)
        {
            if (CheckFTPServer() && HasNewVersion(appInfo, ref ftpAppInfo))
            {
                FormUpdate updateform = new FormUpdate(ftpAppInfo);
                updateform.ShowDialog();
                // ShowDialog blocks until the form closes. The form's isUpdate flag then tells
                // whether the user accepted the update.
                if (updateform.isUpdate == true)
                {
                    Update(ftpAppInfo);
                }
                else
                    updateform.Close();
            }
        }

        public static void CheckForUpdates(AppInfo appInfo)
        {
            FormCheckForUpdate checkform = new FormCheckForUpdate(appInfo, ftpAppInfo);
            checkform.ShowDialog();

            if (checkform.isUpdate == true)
            {
                // Copied back before RunInstall because RunInstall takes the application name from
                // this static field, not from its argument.
                ftpAppInfo = checkform.ftpAppInfo;
                RunInstall(checkform.zipPath);
            }
        }


        /// <summary>
        /// Tries the primary host first. Any exception from that directory check switches to the
        /// fallback host and retries once. Either attempt returns false when the server reports the
        /// directory unavailable, and true for any other status. The chosen host stays in ftpIp and
        /// ftpAddress for later calls.
        /// </summary>
        public static bool CheckFTPServer()
        {
            try
            {
                // Resetting to the primary host on every call keeps an earlier fallback from
                // sticking.
                ftpIp = "ftp.updates.example"; 
                ftpAddress = "ftp://" + ftpIp + ftpDirectory;
                if (FtpStatusCode.ActionNotTakenFileUnavailable == ftpRequest.CheckDirectory(ftpAddress, ftpUserName, ftpPassword))
                    return false;
                return true;
            }
            catch (Exception e)
            {
                ftpIp = "172.16.200.7"; 
                ftpAddress = "ftp://" + ftpIp + ftpDirectory;
                try
                {
                    if (FtpStatusCode.ActionNotTakenFileUnavailable == ftpRequest.CheckDirectory(ftpAddress, ftpUserName, ftpPassword))
                        return false;
                    return true;
                }
                catch (Exception)
                {
                    log.Write(e.Message);
                    return false;
                }     
            }
        }

        /// <summary>
        /// Returns true when the server build is newer. Major version is compared first, then
        /// minor: installed 3.12 against server 3.13 or 4.0 gives true. At equal major and minor,
        /// an update is offered only if the installed build is a beta. A release build on the
        /// server then always wins, and a beta wins with a later build date, or the same date and a
        /// higher revision. A lower server version never counts as newer.
        /// </summary>
        public static bool HasNewVersion(AppInfo installAppInfo, ref AppInfo ftpAppInfo)
        {
            // When the lookup fails, the method returns false without comparing. ftpAppInfo may
            // still hold fields written by a failed parse.
            if (GetFtpAppInto(installAppInfo.name, ref ftpAppInfo))
            {
                if ((installAppInfo.majorVersion < ftpAppInfo.majorVersion) ||
                    (installAppInfo.majorVersion == ftpAppInfo.majorVersion &&
                    installAppInfo.minorVersion < ftpAppInfo.minorVersion))
                {
                    return true;
                }
              
                if (installAppInfo.majorVersion == ftpAppInfo.majorVersion &&
                   installAppInfo.minorVersion == ftpAppInfo.minorVersion &&
                   installAppInfo.beta == true)
                {
                    if (!ftpAppInfo.beta)
                        return true;
                    if (ftpAppInfo.buildDate > installAppInfo.buildDate ||
                        (ftpAppInfo.buildDate == installAppInfo.buildDate &&
                        ftpAppInfo.revision > installAppInfo.revision))
                        return true;
                }
            }
            return false;
        }


        static void Update(AppInfo ftpAppInfo, string FileToOpen = null)
        {
            // An empty name, as on an AppInfo that was never filled, skips the download
            // altogether.
            if (ftpAppInfo.name != string.Empty)
            {
                string saveAsFile;
                if (Download(ftpAppInfo, out saveAsFile))
                {
                    RunInstall(saveAsFile);
                }
                else
                {
                    log.Write(string.Format("Download {0} failed.", ftpAppInfo.exeName));
                }
            }
        }

        /// <summary>
        /// If this machine's address is a LAN address, switches to the fallback host before
        /// pinging. Otherwise it pings whatever host ftpIp currently holds. A true result means
        /// only that the host answered a ping.
        /// </summary>
        static bool CheckInternet()
        {
            if (Internet.IsLanIP(Internet.GetIP()))
            {
                ftpIp = "172.16.200.7"; 
            }
            ftpAddress = "ftp://" + ftpIp + ftpDirectory;
            if (Internet.Ping(ftpIp))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Matches on the main window title, not the process name, by case-insensitive prefix.
        /// Every process whose title starts with appName is killed, not just the first. Processes
        /// without a main window have an empty title and match no non-empty name.
        /// </summary>
        static bool CloseApplication(string appName)
        {
            bool hasClosed = false;
            Process[] pList = Process.GetProcesses();
            foreach (Process pro in pList)
            {
                string pName = pro.MainWindowTitle;
                if (pName.StartsWith(appName, StringComparison.CurrentCultureIgnoreCase))
                {
                    pro.Kill();
                    log.Write(string.Format("Application {0} is closed.", appName));
                    hasClosed = true;
                }
            }
            return hasClosed;
        }

        /// <summary>
        /// Looks up the executable path through RegistryFinder by application name and starts it,
        /// passing FileToOpen as the command line when given. An empty name or an empty path does
        /// nothing, and any exception is swallowed.
        /// </summary>
        static void StartApplication(string appName, string FileToOpen = null)
        {
            try
            {
                if (appName != string.Empty)
                {
                    string path = RegistryFinder.GetExePath(appName);
                    if (path != string.Empty)
                    {
                        ProcessStartInfo pro = new ProcessStartInfo(path);
                        if (FileToOpen != null)
                        {
                            pro.Arguments = FileToOpen;
                        }
                        Process.Start(pro);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Saves into the user's Downloads folder if it exists, else the temp folder, else the
        /// current directory, keeping only the file-name part of exeName. Success needs
        /// DownloadFile to return true and the file to exist afterwards. Every other outcome,
        /// including an exception, sets saveAsFile to empty and returns false.
        /// </summary>
        public static bool Download(AppInfo ftpAppInfo, out string saveAsFile)
        {
            try
            {
                if (ftpAppInfo.exeName != string.Empty)
                {
                    // Dowload to the 'Downloads' folder
                    string savePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                    if (System.IO.Directory.Exists(savePath))
                        saveAsFile = savePath + "\\" + Path.GetFileName(ftpAppInfo.exeName);
                    else
                    {
                         //Dowload to the directory as a temporary location that can be used for example by the setup program for its bootstrapping purposes
                         savePath = Path.GetTempPath();
                         if (System.IO.Directory.Exists(savePath))
                             saveAsFile = Path.GetTempPath() + Path.GetFileName(ftpAppInfo.exeName);
                         // Dowload to the current directory.
                         else 
                             saveAsFile = Path.GetFileName(ftpAppInfo.exeName);
                     }

                    log.Write(string.Format("Save path: {0}", saveAsFile));
                    // ftpRequest is given the build details through its ftpAppInfo member, so this
                    // assignment must come before DownloadFile.
                    ftpRequest.ftpAppInfo = ftpAppInfo;
                    if (ftpRequest.DownloadFile(ftpAddress, ftpUserName, ftpPassword, ftpAppInfo.exeName, saveAsFile))
                    {
                        if (File.Exists(saveAsFile))
                            return true;
                        else
                            log.Write(string.Format("{0} does not exist after download.", saveAsFile));
                    }

                }
            }
            catch (Exception e)
            {
                log.Write(e.Message);
                saveAsFile = string.Empty;
                return false;
            }

            saveAsFile = string.Empty;
            return false;
        }

        /// <summary>
        /// Closes the running application first, whether or not any process matched. Only after
        /// UnzipAndInstall succeeds does it write LastUpdate to the Profile under the application
        /// name and delete the extracted exe. Every exception is logged and none is rethrown, so
        /// callers never see a failure.
        /// </summary>
        static void RunInstall(string zipPath)
        {
            try
            {
                // Unzip and run install file
                string UnzipPath = string.Empty;
                bool hasClose = UpdateMain.CloseApplication(ftpAppInfo.name);
                if (UnzipAndInstall(zipPath, out UnzipPath))
                {
                    using (Profile profile = new Profile())
                        profile.Write(ftpAppInfo.name, "LastUpdate", DateTime.Now.ToLocalTime().ToString());

                    // Only the extracted installer is deleted. The downloaded zip stays where it
                    // was saved.
                    File.Delete(UnzipPath);
                }
            }
            catch (Exception e)
            {
                log.Write(e.Message);
            }
        }


        /// <summary>
        /// Expects the zip to hold an exe with the zip's own base name: for Downloads\Tool 3.12.zip
        /// it looks for Tool 3.12.exe in the temp folder. The installer runs with a hidden window,
        /// and this call blocks until it exits. Its exit code does not change the result. On any
        /// failure the user is offered the zip's folder and the exception goes on to RunInstall.
        /// </summary>
        static bool UnzipAndInstall(string zipPath, out string UnzipPath)
        {
            string tempPath;
            tempPath = Path.GetTempPath();
            UnzipPath = tempPath + Path.GetFileNameWithoutExtension(zipPath) + ".exe";
            try
            {
                if (zipFile.UnZip(zipPath, tempPath))
                {
                    log.Write(string.Format("Unzip file is done: {0}.", UnzipPath));
                }
                else
                {
                    UnzipFailShowFolder(zipPath);
                    throw new Exception(string.Format("Unzip file failed: {0}", UnzipPath));
                }

                if (File.Exists(UnzipPath) == false)
                    throw new Exception(string.Format("Unzipped file does not exist: {0}", UnzipPath)); 
                else
                   log.Write(string.Format("Unzip file exists: {0}", UnzipPath)); 

                ProcessStartInfo pro = new ProcessStartInfo();
                pro.FileName = UnzipPath;
                pro.WindowStyle = ProcessWindowStyle.Hidden;
                pro.CreateNoWindow = true;
                log.Write(string.Format("Start to invoke: {0}", UnzipPath));
                using (Process x = Process.Start(pro))
                {
                    x.WaitForExit();
                    int exitCode = x.ExitCode;
                }
                return true;
            }
            catch (Exception e)
            {
                UnzipFailShowFolder(zipPath);
                throw e;
            }
        }

        static void UnzipFailShowFolder(string filepath)
        {
            // Formats the localized failUnzip text with the file path. Answering Yes opens
            // Explorer on the folder that holds the file.
            if (DialogResult.Yes == MessageBox.Show(String.Format(Localization.GetString("failUnzip"), filepath), "Quaneno Update", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                Process.Start("explorer.exe", Path.GetDirectoryName(filepath));
        }

        /// <summary>
        /// Takes the first listed file whose name starts with appName, case-insensitively, and also
        /// parses successfully. The whole listing entry becomes exeName, which Download later
        /// fetches. Any exception, including one from the listing, yields false.
        /// </summary>
        static bool GetFtpAppInto(string appName, ref AppInfo ftpAppInfo)
        {
            try
            {
                List<string> fileList = ftpRequest.GetFileList(ftpAddress, ftpUserName, ftpPassword);

                if (Enumerable.Count(fileList) > 0)
                {
                    foreach (string file in fileList)
                    {
                        if (file.StartsWith(appName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (ParseAppString(file, ref ftpAppInfo))
                            {
                                ftpAppInfo.exeName = file;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads fields left to right from a name shaped like [Tool 3.12 Beta Build MMDDYY.7]. The
        /// name runs from the first letter to the first space followed by a digit. Then come the
        /// major version up to the first dot, the minor up to the next space, a beta flag if Beta
        /// appears anywhere, six build digits after Build, and the revision up to ]. Any failed
        /// step or exception returns false, possibly after some fields were already written.
        /// </summary>
        public static bool ParseAppString(string appString, ref AppInfo appInfo)
        {
            int s = 0;
            int e = 0;
            string str = appString;
            try
            {
                while ((s < str.Length) && (Char.IsLetter(str[s]) == false))
                { s++; }

                e = str.IndexOf(" ", s);
                // Skips spaces followed by a non-digit, so [Tool Pro 3.12 ...] yields the name
                // Tool Pro rather than Tool.
                while (e >= 0 && Char.IsDigit(str[e + 1]) == false)
                { e = str.IndexOf(" ", e + 1); }

                if (e > s)
                    appInfo.name = str.Substring(s, e - s);
                else
                    return false;

                s = e + 1;
                while ((s < str.Length) && (Char.IsDigit(str[s]) == false))
                { s++; }

                // Searches from the start of the string, not from s, so the name part must contain
                // no dot or e lands before s and parsing fails. For [Tool 3.12 ...], s is 6 and e
                // is 7, giving major 3.
                e = str.IndexOf(".");
                if (e > s)
                    appInfo.majorVersion = Convert.ToInt16(str.Substring(s, e - s));
                else
                    return false;

                s = e + 1;
                while ((s < str.Length) && (Char.IsDigit(str[s]) == false))
                { s++; }

                // The minor version ends at the next space. In the example, s is 8 and e is 10,
                // giving 12.
                e = str.IndexOf(" ", s);
                if (e > s)
                    appInfo.minorVersion = Convert.ToInt16(str.Substring(s, e - s));
                else
                    return false;

                if (-1 == str.IndexOf("Beta", StringComparison.CurrentCultureIgnoreCase))
                    appInfo.beta = false;
                else
                    appInfo.beta = true;


                // Adding 5, the length of Build, lands just past the word. The loop then skips
                // spaces to the first digit.
                s = str.IndexOf("Build", StringComparison.CurrentCultureIgnoreCase) + 5;
                while ((s < str.Length) && (Char.IsDigit(str[s]) == false))
                { s++; }

                e = str.IndexOf(".", s);
                // Exactly six digits are required, read in order as month, day and two-digit year,
                // with 2000 added to the year. An impossible month or day makes the DateTime
                // constructor throw, which the catch turns into false.
                if ((e > s) && (e - s == 6))
                {
                    appInfo.buildDate = new DateTime(Convert.ToInt16(str.Substring(s + 4, 2)) + 2000, Convert.ToInt16(str.Substring(s, 2)), Convert.ToInt16(str.Substring(s + 2, 2)));
                }
                else
                    return false;

                s = e + 1;
                while ((s < str.Length) && (Char.IsDigit(str[s]) == false))
                { s++; }

                // The revision ends at the closing bracket. With .7] the value of s points at 7
                // and e at the bracket, giving revision 7.
                e = str.IndexOf("]", s);
                if (e > s)
                    appInfo.revision = Convert.ToInt16(str.Substring(s, e - s));
                else
                    return false;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
