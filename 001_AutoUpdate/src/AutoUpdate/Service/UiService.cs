/*
 * Runs the update flow for an installed application. It picks a list of FTP addresses, trying the
 * public server first and the intranet server as a fallback, with a different software folder on
 * the VLAN. It then finds the newest matching package, compares versions, shows the revision
 * history and the update dialog, and downloads with a progress window. Finally it closes the
 * running app, unzips the package and launches the extracted installer. IsVlan and FtpAddressList
 * are shared state, so CheckVlan must run before CheckFtpServer: SetVlan rebuilds the list from
 * the public server and would replace an intranet list. Most failures end as false or null rather
 * than an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using AutoUpdate.ViewModel;
using AutoUpdate.View;
using AutoUpdate.Model;

namespace AutoUpdate.Service
{
    /// <summary>
    /// Every lookup and download goes through FtpAddressList, so which server and folder are used
    /// depends on the CheckVlan and CheckFtpServer calls made earlier on the same instance.
    /// </summary>
    internal class UiService
    {
        #region Fields

        // The update server and its address inside the company network come from the settings
        // (AutoUpdate.exe.config: FtpServer, FtpIntranetServer).
        private static readonly string FtpDomainName = ConfigurationManager.AppSettings["FtpServer"] ?? "localhost";
        /// <summary>
        /// Either setting falls back to localhost when its key is missing; the intranet server is
        /// only tried after the public server throws.
        /// </summary>
        private static readonly string FtpIp = ConfigurationManager.AppSettings["FtpIntranetServer"] ?? "localhost";
        /// <summary>
        /// Used as the software folder whenever the network is not detected as VLAN, including
        /// before detection has run.
        /// </summary>
        private const string SoftwareDefaultFtpDirectory = "/DownLoad/Software/";
        // Vlan ftp路徑 sz
        private const string SzSoftwareFtpDirectory = "/SZDownload/Release_Client/";
        /// <summary>
        /// The module folder is always the second address, on whichever server is in use.
        /// </summary>
        private const string ModuleDefaultFtpDirectory = "/DownLoad/Module/";
        /// <summary>
        /// Appended to the address of the folder where the package was found, so the history file
        /// is read from beneath that software or module folder.
        /// </summary>
        private const string RevisionHistoryFtpDirectory = "/Release_History/";
        /// <summary>
        /// The same credentials are put into every FtpConnectInfo built here, for both servers and
        /// all folders.
        /// </summary>
        private const string FtpUserName = "FTP_USER_PLACEHOLDER";
        private const string FtpPassword = "FTP_PASSWORD_PLACEHOLDER";

        private readonly ServiceContainer serviceContainer;

        /// <summary>
        /// Null until CheckVlan runs; once it holds a value, CheckVlan returns at once and the
        /// network is never detected again.
        /// </summary>
        private bool? IsVlan { get; set; }
        /// <summary>
        /// Holds the software folder first and the module folder second; the checks and the package
        /// lookup stop at the first address that answers, so this order sets the priority.
        /// </summary>
        private List<string> FtpAddressList { get; set; }

        #endregion Fields
        #region public APIs
        public UiService(ServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
            // Starts on the public server with the non-VLAN software folder until CheckVlan or
            // CheckFtpServer change it.
            FtpAddressList = GetFtpList(false, FtpDomainName);
        }

        // 判斷有沒有外網連線
        public bool CheckFtpServer()
        {
            // A false result from the public list is returned as it is; only an exception, such as
            // an unreachable server, leads to the intranet attempt below.
            var list = FtpAddressList;

            // 有外網直接回傳向外網
            try
            {
                return CheckFtpDirectory(FtpUserName, FtpPassword, list);
            }
            catch (Exception ex)
            {
                // An undetected network counts as non-VLAN when building the intranet list.
                var isVlan = IsVlan ?? false;
                list = GetFtpList(isVlan, FtpIp);

                // 沒有再回傳向內網
                try
                {
                    var isConnected = CheckFtpDirectory(FtpUserName, FtpPassword, list);
                    if (isConnected)
                    {
                        // The intranet list replaces the current one only when it answers, so
                        // later lookups and downloads go to the server that worked.
                        FtpAddressList = list;
                    }
                    return isConnected;
                }
                catch (Exception fe)
                {
                    var msg = fe.Message;
                    serviceContainer.Log.Write(ex.Message);
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Looks up the newest server package with the same name. It hands that package and its
        /// connection to the action even when the package is not newer, and returns true only when
        /// the comparer ranks the installed version below it.
        /// </summary>
        public bool HasNewVersion(AppInfo installAppInfo,
            Action<AppInfo, FtpConnectInfo> action)
        {
            AppInfo ftpApp = null;
            FtpConnectInfo ftpConnect = null;
            if (!GetFtpAppInto(installAppInfo.Name,
                (FtpAppInfo, FtpConnectInfo) =>
                {
                    ftpApp = FtpAppInfo;
                    ftpConnect = FtpConnectInfo;
                }))
            {
                // No matching package was found on any address, so the action is never called.
                return false;
            }
            
            action(ftpApp, ftpConnect);

            // A negative comparison means the installed version is the older one; equal versions
            // give false.
            return new AppInfoComparer().Compare(installAppInfo, ftpApp) < 0;
        }

        /// <summary>
        /// check for update by user clicking the button on Window
        /// </summary>
        public void CheckForUpdates(AppInfo appInfo)
        {
            // The modal window's view model decides whether to update and supplies the downloaded
            // zip path.
            var vm = new CheckForUpdateViewModel(this, appInfo);
            var view = new CheckForUpdateWindow() { DataContext = vm };
            view.ShowDialog();
            if (vm.IsUpdate)
            {
                // Install runs only after the window has closed with IsUpdate set.
                RunInstall(vm.ZipFilePath, vm.FtpAppInfo);
            }
        }
        
        // 程式開啟時檢查更新
        public void StartUpCheck(AppInfo appInfo)
        {
            AppInfo ftpApp = null;
            FtpConnectInfo ftpConnect = null;
            
            // Must come before the server check so that FtpAddressList matches the network before
            // it is probed.
            CheckVlan();
            
            if (!CheckFtpServer())
            {
                return;
            }

            if (!HasNewVersion(appInfo, (FtpAppInfo, FtpConnectInfo) =>
            {
                ftpApp = FtpAppInfo;
                ftpConnect = FtpConnectInfo;
            }))
            {
                return;
            }

            // A version the user chose to skip stops the prompt, but only for that exact
            // major.minor.
            if (IsSkipVersion(ftpApp))
            {
                return;
            }
            // May be null when the history file is missing or has nothing in range; the dialog is
            // shown anyway.
            var flowDocument = GetHistoryFlowDocument(appInfo, ftpApp, ftpConnect);
            var isDialogOk = serviceContainer.GuiService.ShowUpdateWindowDialog(ftpApp, flowDocument);

            if (isDialogOk)
            {
                UpdateApp(ftpApp, ftpConnect);
            }
        }

        /// <summary>
        /// Reads SkipVersion from the profile section named after the app and compares only major
        /// and minor. If the stored value parses to 2 and 5, a 2.5 package is skipped and 2.6 is
        /// offered again. An empty or unparsable value, or any exception, means not skipped.
        /// </summary>
        private bool IsSkipVersion(AppInfo newInfo)
        {
            try
            {
                using (var profile = new Profile())
                {
                    var versionString = profile.Read(newInfo.Name, "SkipVersion");
                    if (string.IsNullOrEmpty(versionString))
                    {
                        return false;
                    }

                    var parseResult = AppInfoParser.ParseVersionFromString(versionString);
                    if (parseResult == null)
                    {
                        return false;
                    }

                    var majorVersion = parseResult.Item1;
                    var minorVersion = parseResult.Item2;
                    
                    return majorVersion == newInfo.MajorVersion && minorVersion == newInfo.MinorVersion;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        //檢查公司內或外網
        public void CheckVlan()
        {
            if (IsVlan.HasValue)
            {
                return;
            }

            try
            {
                // Whatever the detection returns is stored for the rest of this instance's life.
                var isVlan = serviceContainer.NetworkEnvironment.IsQuanenoVlan();
                SetVlan(isVlan);
            }
            catch (Exception e)
            {
                var msg = e.Message;
                // A failed detection counts as non-VLAN, so the public server's default software
                // folder is used.
                SetVlan(isVlan: false);
            }
        }

        public void UpdateApp(AppInfo ftpAppInfo, FtpConnectInfo ftpConnectInfo,
            string fileToOpen = null)
        {
            // A package without a name has nothing to download, so the call does nothing.
            if (string.IsNullOrEmpty(ftpAppInfo.Name))
            {
                return;
            }
            var ftpApp = ftpAppInfo;
            var ftpInfo = ftpConnectInfo;
            string savePath;
            // Install runs only after a successful download; a failed download is logged and
            // nothing else happens.
            if (Download(ftpApp, ftpInfo, out savePath))
            {
                RunInstall(savePath, ftpApp);
            }
            else
            {
                serviceContainer.Log.Write("Download " + ftpApp.ExeName + " failed.");
            }
        }

        public bool Download(AppInfo ftpAppInfo, FtpConnectInfo ftpConnectInfo,
            out string saveAsFile)
        {
            // The out path is reset to empty on every failure path, so callers can trust it only
            // when true is returned.
            saveAsFile = string.Empty;

            if (ftpAppInfo == null)
            {
                return false;
            }

            if (ftpConnectInfo == null)
            {
                return false;
            }

            if (ftpAppInfo.ExeName == string.Empty)
            {
                return false;
            }

            try
            {
                saveAsFile = GetSaveFilePath(ftpAppInfo);
                serviceContainer.Log.Write("Save path: " + saveAsFile);

                // Both the worker's result and the file's presence on disk are required; a worker
                // that reports success without writing the file still fails.
                if (DownloadFile(ftpConnectInfo, ftpAppInfo, saveAsFile) && File.Exists(saveAsFile))
                {
                    return true;
                }

                serviceContainer.Log.Write(saveAsFile + " does not exist after download.");
                saveAsFile = string.Empty;
                return false;
            }
            catch (Exception ex)
            {
                serviceContainer.Log.Write(ex.Message);
                saveAsFile = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Runs the download on a BackgroundWorker while a modal progress window blocks this
        /// thread. The worker's completion handler closes the window, which ends ShowDialog, and
        /// the result is read only after that.
        /// </summary>
        private bool DownloadFile(FtpConnectInfo ftpInfo, AppInfo ftpAppInfo, string saveAsFile)
        {
            var isFtpFinished = false;
            // Passed to the worker as its argument; DownloadFileBackground_DoWork takes the app,
            // the connection and the target path from it.
            var vmFtp = new DownloadFileInfo
            {
                AppInfo = ftpAppInfo,
                FtpInfo = ftpInfo,
                FilePath = saveAsFile
            };
            // Title and messages come from application resources, for example the app name
            // followed by the Update text.
            var update = Application.Current.Resources["Update"] as string;
            var title = ftpAppInfo.Name + " " + update;
            var progress = Application.Current.Resources["Download"] as string;
            var downloadMsg = progress + " " + ftpAppInfo.ExeName + ".";
            var vmProgress =
                new ProgressViewModel
                {
                    Title = title,
                    DownloadMessage = downloadMsg,
                    ProgressMessage = progress
                };
            var viewProgress = new ProgressWindow { DataContext = vmProgress };
            var dowloadFileBackground = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };
            // Cancelling in the progress view only requests cancellation; the worker has to check
            // for it to stop.
            vmProgress.IsCancelDownload +=
                (sender, isCancel) =>
                {
                    if (isCancel)
                    {
                        dowloadFileBackground.CancelAsync();
                    }
                };
            dowloadFileBackground.DoWork += serviceContainer.FtpResuest.DownloadFileBackground_DoWork;
            dowloadFileBackground.ProgressChanged += (sender, e) => 
                { vmProgress.ProgressValue = e.ProgressPercentage; };
            dowloadFileBackground.RunWorkerCompleted +=
                (sender, e) =>
                {
                    // The worker must set a bool Result; this value becomes the method's return
                    // value.
                    isFtpFinished = (bool)e.Result;
                    var bw = sender as BackgroundWorker;
                    if (bw != null)
                    {
                        bw.Dispose();
                    }
                    // Closing the window here is what returns control from ShowDialog below.
                    viewProgress.Close();
                };
            dowloadFileBackground.RunWorkerAsync(vmFtp);
            viewProgress.ShowDialog();
            // The window was closed while the worker was still running, so cancellation is
            // requested, there is a short wait, and the result stays false.
            if (dowloadFileBackground.IsBusy)
            {
                dowloadFileBackground.CancelAsync();
                Thread.Sleep(500);
            }

            return isFtpFinished;
        }


        /// <summary>
        /// Processes of the same app are killed first so that extraction can overwrite their files.
        /// LastUpdate is written only after extraction and launch succeed, and any exception is
        /// logged here.
        /// </summary>
        public void RunInstall(string zipPath, AppInfo ftpApp)
        {
            var ftpAppInfo = ftpApp;
            try
            {
                CloseApplication(ftpAppInfo);

                string unzipPath;
                if (!UnzipAndInstall(zipPath, out unzipPath))
                { 
                    return;
                }

                using (var profile = new Profile())
                {
                    profile.Write(ftpAppInfo.Name, "LastUpdate", DateTime.Now.ToLocalTime().ToString());
                }
            }
            catch (Exception ex)
            {
                serviceContainer.Log.Write(ex.Message);
            }
        }

        /// <summary>
        /// Downloads &lt;app name&gt;.xml from the history folder into a temporary file and parses
        /// it. It builds one section per version newer than the installed one, up to and including
        /// the new one. It returns null when inputs are missing, the download or parse fails, the
        /// names differ, or nothing falls in range.
        /// </summary>
        public FlowDocument GetHistoryFlowDocument(AppInfo oldInfo, AppInfo newInfo, FtpConnectInfo ftpConnectInfo)
        {
            try
            {
                if (oldInfo == null || newInfo == null || ftpConnectInfo == null)
                {
                    return null;
                }
                
                var remotePath = RevisionHistoryFtpDirectory;
                var uri = ftpConnectInfo.Address + remotePath + oldInfo.Name + ".xml";
                RevisionHistoryInfo data = null;

                using (var tempFile = new TempFile("autoupdate", "xml"))
                {
                    var localPath = tempFile.FileName;

                    if (!serviceContainer.FtpResuest.DownloadFile(localPath, uri, ftpConnectInfo))
                    {
                        return null;
                    }

                    // The file is read fully into memory inside the TempFile scope, so parsing
                    // does not depend on the temporary file after that.
                    using (var stream = new MemoryStream(File.ReadAllBytes(localPath)))
                    {
                        var reader = new HistoryReader();
                        data = reader.Read(stream);
                    }
                }

                if (data == null)
                {
                    return null;
                }

                // The history must belong to the installed app; names are compared
                // case-insensitively.
                if (data.Name.ToLower() != oldInfo.Name.ToLower())
                {
                    return null;
                }

                var sections = new List<Section>();
                // Items are expected newest first, because the loop stops at the first older one.
                // With 1.2 installed and 1.4 offered: 1.5 is skipped, 1.4 and 1.3 are shown, and
                // the loop stops at 1.2. When installed and offered are both 1.4, the 1.4 entry is
                // shown and the loop stops at 1.3.
                foreach (var item in data.HistoryItems)
                {
                    if (item.MajorVersion < oldInfo.MajorVersion ||
                        (item.MajorVersion == oldInfo.MajorVersion && item.MinorVersion < oldInfo.MinorVersion) ||
                        (item.MajorVersion == oldInfo.MajorVersion && item.MinorVersion == oldInfo.MinorVersion &&
                         (oldInfo.MajorVersion != newInfo.MajorVersion || oldInfo.MinorVersion != newInfo.MinorVersion)))
                    {
                        break;
                    }

                    if (item.MajorVersion > newInfo.MajorVersion)
                    {
                        continue;
                    }

                    if (item.MajorVersion == newInfo.MajorVersion && item.MinorVersion > newInfo.MinorVersion)
                    {
                        continue;
                    }

                    // Fixed to en-US so the month abbreviation does not follow the user's culture.
                    var dateString = item.BuildDate.ToString("MMM dd, yyyy", 
                        CultureInfo.CreateSpecificCulture("en-US"));
                    var betaString = item.Beta ? "Beta" : string.Empty;
                    //verSion string
                    var versionString = string.Format("Version {0}.{1:D2} {2}", item.MajorVersion,
                        item.MinorVersion, betaString);
                    var versionColor = Brushes.Black;
                    var versionWeight = FontWeights.Bold;
                    //verSion string
                    var titleElement = new Paragraph(new Run(versionString + " - " + dateString))
                    {
                        FontWeight = versionWeight,
                        Foreground = versionColor,
                        Margin = new Thickness(0, 9, 0, 9),
                    };
                    var addSection = HistoryItemSection(item.AddList, "Add");
                    var changeSection = HistoryItemSection(item.ChangeList, "Change");
                    var fixSection = HistoryItemSection(item.FixList, "Fix");
                    var section = new Section { Margin = new Thickness(0, 0, 0, 20) };
                    // A separator is placed both above and below the version title.
                    var lindDecorator = new BlockUIContainer(new Separator());

                    section.Blocks.Add(lindDecorator);
                    section.Blocks.Add(titleElement);
                    section.Blocks.Add(new BlockUIContainer(new Separator()));

                    if (addSection != null)
                    {
                        section.Blocks.Add(addSection);
                    }

                    if (changeSection != null)
                    {
                        section.Blocks.Add(changeSection);
                    }

                    if (fixSection != null)
                    {
                        section.Blocks.Add(fixSection);
                    }

                    sections.Add(section);
                }

                // Null rather than an empty document lets the caller tell that there is no history
                // to show.
                if (sections.Count <= 0)
                {
                    return null;
                }

                var document = new FlowDocument { FontSize = 12, FontFamily = new FontFamily("Arial") };
                foreach (var item in sections)
                {
                    document.Blocks.Add(item);
                }

                return document;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                return null;
            }
        }

        #endregion

        #region private helper

        private string GetFtpAddressPath(string serverName, string directory)
        {
            return "ftp://" + serverName + directory;
        }

        /// <summary>
        /// Returns two addresses, the software folder first and then the module folder.
        /// </summary>
        private List<string> GetFtpList(bool isVlan, string serverPath)
        {
            var softwarePath = GetSoftwarePath(isVlan, serverPath);
            var modulePath = GetFtpAddressPath(serverPath, ModuleDefaultFtpDirectory);
            return new List<string> { softwarePath, modulePath };
        }

        private string GetSoftwarePath(bool isVlan, string serverPath)
        {
            return isVlan ? GetFtpAddressPath(serverPath, SzSoftwareFtpDirectory) 
                : GetFtpAddressPath(serverPath, SoftwareDefaultFtpDirectory);
        }

        /// <summary>
        /// Returns true at the first address whose directory check gives any status other than
        /// ActionNotTakenFileUnavailable, so other error statuses still count as reachable. An
        /// empty list gives false. Exceptions are rethrown so that CheckFtpServer can try the
        /// intranet list.
        /// </summary>
        private bool CheckFtpDirectory(string user, string password, List<string> ftpAddressList)
        {
            try
            {
                var isCanConnect = false;
                foreach (var ftpAddress in ftpAddressList)
                {
                    var ftpInfo = new FtpConnectInfo
                    {
                        UserName = user,
                        Password = password,
                        Address = ftpAddress
                    };

                    var status = serviceContainer.FtpResuest.CheckDirectory(ftpInfo);

                    if (FtpStatusCode.ActionNotTakenFileUnavailable != status)
                    {
                        isCanConnect = true;
                        break;
                    }
                }
                return isCanConnect;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Always rebuilds the list from the public server, replacing any intranet list chosen
        /// earlier.
        /// </summary>
        private void SetVlan(bool isVlan)
        {
            IsVlan = isVlan;
            FtpAddressList = GetFtpList(isVlan, FtpDomainName);
        }

        /// <summary>
        /// Only the file name part of ExeName is kept. The file goes to the user's Downloads
        /// folder, else the temp folder, else a bare file name that resolves against the current
        /// directory.
        /// </summary>
        private string GetSaveFilePath(AppInfo ftpApp)
        {
            //save to download folder in profile 
            var localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");

            if (Directory.Exists(localPath))
            {
                //with user download folder
                return localPath + "\\" + Path.GetFileName(ftpApp.ExeName);
            }

            //download folder path not exists,save to temp folder
            localPath = Path.GetTempPath();
            if (Directory.Exists(localPath))
            {
                //with user temp folder
                return (Path.GetTempPath() + Path.GetFileName(ftpApp.ExeName));
            }

            //download and od not exist
            //save to application root
            return Path.GetFileName(ftpApp.ExeName);
        }

        /// <summary>
        /// Kills every process whose product name, or the app name parsed from it, matches the
        /// installed app's name case-insensitively. It returns true if at least one process was
        /// killed.
        /// </summary>
        private bool CloseApplication(AppInfo appInfo)
        {
            var isAppClosed = false;
            var processes = Process.GetProcesses();
            // Captured before the loop because the parse below writes its result into the appInfo
            // parameter; the comparison always uses this original name.
            var installApp = appInfo.Name;
            
            foreach (var process in processes)
            {
                try
                {
                    // Reading MainModule can throw for processes this one cannot inspect; the
                    // catch skips them.
                    var processAppInfoString = process.MainModule.FileVersionInfo.ProductName;
                    
                    if (string.IsNullOrEmpty(processAppInfoString))
                    {
                        continue;
                    }

                    if (AppInfoParser.TryParseFromString(processAppInfoString, out appInfo))
                    {
                        processAppInfoString = appInfo.Name;
                    }

                    if (0 != string.Compare(processAppInfoString, installApp, true, CultureInfo.InvariantCulture))
                    {
                        continue;
                    }

                    process.Kill();
                    serviceContainer.Log.Write("Application " + installApp + " is closed.");
                    isAppClosed = true;
                }
                catch (Exception ex)
                {
                    var msg = ex.Message;
                    continue;
                }
            }

            return isAppClosed;
        }

        private bool UnzipAndInstall(string zipPath, out string unzipPath)
        {
            // The installer is expected next to the zip with the same base name:
            // Downloads\Setup.zip gives Downloads\Setup.exe.
            var dirPath = Path.GetDirectoryName(zipPath);
            var fileName = Path.GetFileNameWithoutExtension(zipPath);
            unzipPath = Path.Combine(dirPath, fileName + ".exe");

            try
            {
                //unzip file
                if (ZipFile.UnZip(zipPath, dirPath, null))
                {
                    serviceContainer.Log.Write("Unzip file is done: " + unzipPath + ".");
                }
                else
                {
                    UnzipFailShowFolder(zipPath);
                    throw new Exception("Unzip file failed: " + unzipPath);
                }

                //not exists
                if (!File.Exists(unzipPath))
                {
                    throw new Exception("Unzipped file does not exist: " + unzipPath);
                }

                serviceContainer.Log.Write("Unzip file exists: " + unzipPath);

                var startInfo = new ProcessStartInfo
                {
                    FileName = unzipPath,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true
                };
                serviceContainer.Log.Write("Start to invoke: " + unzipPath);
                //exe file start
                using (Process.Start(startInfo))
                {
                }

                //delete zip file
                try
                {
                    // Deleting the zip is best effort; a failure here does not undo the install
                    // that is already running.
                    File.Delete(zipPath);
                }
                catch
                {
                }
                return true;
            }
            catch (Exception ex)
            {
                UnzipFailShowFolder(zipPath);
                var msg = ex.Message;
                // Rethrown so that RunInstall logs it and does not write LastUpdate.
                throw;
            }
        }

        // 解壓縮失敗提示使用者開啟資料夾
        private void UnzipFailShowFolder(string filepath)
        {
            var message = string.Format(Application.Current.Resources["FailUnzip"].ToString(),
                filepath, Environment.NewLine);
            
            var buttom = MessageBox.Show(message ?? "", "Quaneno Update", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (MessageBoxResult.Yes == buttom)
            {
                Process.Start("explorer.exe",
                    Path.GetDirectoryName(filepath));
            }
        }

        /// <summary>
        /// get appInfo from FTP app before download
        /// </summary>
        /// <param name="appName">app name</param>
        /// <param name="action">FtpAppInfo, FtpConnectInfo</param>
        /// <returns>find or not</returns>
        private bool GetFtpAppInto(string appName, Action<AppInfo, FtpConnectInfo> action)
        {
            try
            {
                // Addresses are searched in order, and the first one that holds any matching
                // package wins, even if a later address has a newer one.
                var list = FtpAddressList;
                foreach (var ftpAddress in list)
                {
                    var ftpConnectInfo = new FtpConnectInfo
                    {
                        Address = ftpAddress,
                        UserName = FtpUserName,
                        Password = FtpPassword
                    };

                    var fileNamelist = serviceContainer.FtpResuest.GetFileList(ftpConnectInfo);

                    // An empty listing moves on to the next address.
                    if (!fileNamelist.Any())
                    {
                        // Nobody anymore, check next path.
                        continue;
                    }

                    // Convert to AppInfo.
                    var appInfos = new List<AppInfo>();
                    foreach (var fileName in fileNamelist)
                    {
                        AppInfo parsedAppInfo;
                        // Names that do not parse as an AppInfo are ignored.
                        if (AppInfoParser.TryParseFromString(fileName, out parsedAppInfo))
                        {
                            // The raw listing name is kept as ExeName, so the download fetches
                            // exactly that file.
                            parsedAppInfo.ExeName = fileName;
                            appInfos.Add(parsedAppInfo);
                        }
                    }

                    // Sort from biggest to smallest order.
                    appInfos.Sort(new AppInfoInvertComparer(new AppInfoComparer()));

                    // Get biggest one.
                    foreach (var ftpApp in appInfos)
                    {
                        // After the descending sort, the first entry with a matching name is the
                        // highest version on this address.
                        if (ftpApp.Name.Equals(appName, StringComparison.OrdinalIgnoreCase))
                        {
                            action(ftpApp, ftpConnectInfo);
                            return true;
                        }
                    }
                }

                // Not found.
                return false;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns null for an empty or null list so the caller leaves out the heading. Otherwise
        /// it returns a bold heading followed by a decimal list numbered from 1, with each line in
        /// its item's own color.
        /// </summary>
        private Section HistoryItemSection(List<HistoryItemData> listDate, string title)
        {
            try
            {
                if (listDate == null || listDate.Count <= 0)
                {
                    return null;
                }

                var list = new List()
                {
                    MarkerStyle = TextMarkerStyle.Decimal,
                    StartIndex = 1,
                    Margin = new Thickness(0, 0, 0, 0),
                    Foreground = Brushes.Blue
                };

                foreach (var item in listDate)
                {
                    var listItem = new ListItem(new Paragraph(new Run(item.Data))
                    {
                        FontWeight = FontWeights.Normal,
                        Foreground = item.Foreground
                    });
                    list.ListItems.Add(listItem);
                }

                var header = new Paragraph(new Run(title + ":"))
                {
                    FontWeight = FontWeights.Bold,
                    Foreground = Brushes.Blue,
                    Margin = new Thickness(0, 7, 0, 7)
                };
                var section = new Section { Blocks = { header, list } };
                return section;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
