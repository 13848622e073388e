/*
 * Opens the CHM help at a page chosen by an id, downloading the help first when needed. If both
 * local files exist, ShowHelp checks the FTP help folder for a higher version and offers an
 * update. Otherwise it asks before going online and downloads. GetFtpHelpFile reads the remote
 * version from the archive name. LocalChmInfo reads the local version and the id-to-page map from
 * help-list.xml. DownloadFtpFile unpacks the archive into the local folder that OpenChmFile then
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Ionic.Zip;
using Quaneno.QWriter.Core;

namespace Q_Writer.Model;

public static class ChmHelpService
{
    private static readonly string LocalFolder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quaneno", "Q-Writer");

    private static readonly string HelpListXmlFilePath = Path.Combine(LocalFolder, "help-list.xml");
    private static readonly string HelpChmFilePath = Path.Combine(LocalFolder, "Q-Writer.chm");

    private const string FtpDomainName = "ftp.quaneno.example";
    private const string SoftwareDefaultFtpDirectory = "/DownLoad/Software/Help/";
    private const string InternalReleaseFtpDirectory = "/Download/Release_Client/Help/";
    private static readonly string Address;
    private static readonly string FtpUserName;
    private static readonly string FtpPassword;

    static ChmHelpService()
    {
        Address = "ftp://" + FtpDomainName + SoftwareDefaultFtpDirectory;

        FtpUserName = "<FTP_USER>";
        FtpPassword = "<FTP_PASSWORD>";

        // When TWSZOffice is set, the address and credentials are replaced, so every later listing
        // and download uses the internal release directory.
        if (QWriter.ApplicationInfo.TWSZOffice)
        {
            Address = "ftp://"+FtpDomainName+InternalReleaseFtpDirectory;
            FtpUserName = "<INTERNAL_FTP_USER>";
            FtpPassword = "<INTERNAL_FTP_PASSWORD>";
        }
    }

    /// <summary>
    /// ChmLocalEdition為例，id = 101
    /// CHM標籤抓取方式:將CHM偷偷copy成rar，解壓縮後找到html標籤
    /// </summary>
    public static void ShowHelp(string otpId)
    {
        if (File.Exists(HelpListXmlFilePath) && File.Exists(HelpChmFilePath))
        {
            var ftpFileResult = GetFtpHelpFile(true);
            // A failed listing only skips the update check; the existing local copy is still
            // opened.
            if (ftpFileResult.Item1)
            {
                // 檢查有沒有最新版本
                var localInfo = LocalChmInfo(HelpListXmlFilePath);
                // A local xml that fails to parse reports int.MaxValue, so no remote version
                // counts as newer and no update is offered.
                if (ftpFileResult.Item3 > localInfo.Item2 && MessageBoxService.ShowYesNo(MessageTable.FindNewVersion) == MessageBoxResult.Yes)
                {
                    // DownloadFtpFile has already deleted both local files on failure, so help is
                    // not opened.
                    if (!DownloadFtpFile(ftpFileResult.Item2))
                    {
                        return;
                    }
                }
            }

            OpenChmFile(otpId);
            return;
        }

        // Nothing can open offline without both files, so the user must agree to connect first.
        if (MessageBoxService.ShowYesNo(MessageTable.ConnetInternet) != MessageBoxResult.Yes) return;

        //檢查是否能線上連線
        var ftpFileResult2 = GetFtpHelpFile(false);
        if (ftpFileResult2.Item1)
        {
            if (!DownloadFtpFile(ftpFileResult2.Item2))
            {
                return;
            }
            OpenChmFile(otpId);
        }
        else
        {
            MessageBoxService.ShowError(MessageTable.LINKERROR);
        }
    }

    private static void OpenChmFile(string otpId)
    {
        if (!File.Exists(HelpListXmlFilePath) || !File.Exists(HelpChmFilePath)) return;

        //解析本地Chm HelpFile的xml
        var localInfo = LocalChmInfo(HelpListXmlFilePath);
        // Item3 is null when the xml could not be parsed; a null map or an unknown id opens the
        // CHM at its default page.
        if (localInfo.Item3 != null && localInfo.Item3.ContainsKey(otpId))
        {
            var fragment = localInfo.Item3.FirstOrDefault(x => x.Key == otpId.ToString()).Value;
            Help.ShowHelp(null, HelpChmFilePath, fragment);
        }
        else
        {
            Help.ShowHelp(null, HelpChmFilePath);
        }
    }

    /// <summary>
    /// Any failure yields (false, int.MaxValue, null): a missing root or version attribute, a
    /// non-numeric version, or a duplicate body value rejected by Add.
    /// </summary>
    private static Tuple<bool, int, Dictionary<string, string>> LocalChmInfo(string helpListXml)
    {
        var helpInfo = new Dictionary<string, string>();
        try
        {
            using (var sr = new StreamReader(helpListXml, true))
            {
                var root = XDocument.Load(sr).Element("chm-info");
                if (root == null)
                {
                    return new Tuple<bool, int, Dictionary<string, string>>(false, Int32.MaxValue, null);
                }

                var vAttr = root.Attribute("version");
                if (vAttr == null)
                {
                    return new Tuple<bool, int, Dictionary<string, string>>(false, int.MaxValue, null);
                }
                var version = int.Parse(vAttr.Value);

                // Pages missing the body or file attribute are skipped rather than failing the
                // load.
                var pages = root.Descendants("page");
                foreach (var page in pages)
                {
                    var mAttr = page.Attribute("body");
                    var fAttr = page.Attribute("file");

                    if (mAttr != null && fAttr != null)
                    {
                        var key = mAttr.Value;
                        var val = fAttr.Value;

                        helpInfo.Add(key, val);
                    }
                }
                return new Tuple<bool, int, Dictionary<string, string>>(true, version, helpInfo);
            }

        }
        catch (Exception)
        {
            return new Tuple<bool, int, Dictionary<string, string>>(false, int.MaxValue, null);
        }
    }

    /// <summary>
    /// 找出FTP Help目錄中最新的版本
    /// 版本號碼存在檔案名稱中，例：Q-Writer_Help_00107141410.zip
    /// </summary>
    /// <returns></returns>
    private static Tuple<bool, string, int> GetFtpHelpFile(bool setTimeout)
    {
        // An empty listing, or one with no matching name, returns false with version 0.
        var result = new Tuple<bool, string, int>(false, String.Empty, 0);
        var files = FTPService.GetFtpFolderFiles(Address, FtpUserName, FtpPassword, setTimeout, true);
        if (files.Count == 0) return result;

        foreach (var file in files)
        {
            var fileName = Path.GetFileNameWithoutExtension(file);
            if (fileName != null)
            {
                // For Q-Writer_Help_00107141410.zip, the extension is dropped and group 2
                // "00107141410" parses to 107141410. Each match overwrites the result, so the last
                // matching name in the listing wins.
                var match = Regex.Match(fileName, @"^(Q-Writer_Help_)(\d+)$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    result = new Tuple<bool, string, int>(true, file, int.Parse(match.Groups[2].Value));
                }
            }
        }
        return result;
    }

    private static bool DownloadFtpFile(string fileName)
    {
        if (!Directory.Exists(LocalFolder))
        {
            Directory.CreateDirectory(LocalFolder);
        }

        string fileFtpUrl = Path.Combine(Address, fileName);
        string localFile = Path.Combine(LocalFolder, fileName);
        try
        {
            if (!FTPService.DownloadFtpFile(FtpUserName, FtpPassword, fileFtpUrl, LocalFolder, true))
            {
                // Removing both help files sends the next ShowHelp call down the ask-and-download
                // path.
                File.Delete(HelpListXmlFilePath);
                File.Delete(HelpChmFilePath);
                MessageBoxService.ShowError(MessageTable.DownloadFileFail);
                return false;
            }
            using (ZipFile zip = ZipFile.Read(localFile))
            {
                // here, we extract every entry that resolves inside the local folder, but we could extract conditionally
                // based on entry name, size, date, checkbox status, etc.  
                foreach (ZipEntry e in zip)
                {
                    // Entries resolving outside LocalFolder, such as ../x.chm, are skipped.
                    if (!IsInsideLocalFolder(e.FileName))
                    {
                        continue;
                    }
                    e.Extract(LocalFolder, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }
        finally
        {
            // Runs even when extraction throws, so the archive is removed while the exception
            // still reaches the caller.
            if (File.Exists(localFile))
            {
                File.Delete(localFile);
            }
        }
        return true;
    }

    private static bool IsInsideLocalFolder(string entryName)
    {
        // The single trailing separator makes the prefix test exact, so a sibling folder such as
        // Q-Writer2 does not pass as inside Q-Writer.
        var baseDir = Path.GetFullPath(LocalFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                      + Path.DirectorySeparatorChar;
        var target = Path.GetFullPath(Path.Combine(baseDir, entryName));
        return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }
}
