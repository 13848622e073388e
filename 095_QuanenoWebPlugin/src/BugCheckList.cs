/*
 * Matches a requested writer operation against a bug list published for the current tool build
 * and, on a match, shows a bug-information dialog. When enabled, construction lists an FTP folder,
 * fetches the newest numbered archive if its number exceeds the local list's version, extracts it,
 * and then parses the local XML into a ToolBugInfo holding the items for this product, version and
 * build date. CheckBugList walks those items for the current device index and matches the chip or
 * OTP id and the functions. The first match shows the dialog, and its answer becomes the return
 * value. A failure at any stage leaves an empty ToolBugInfo, so every check returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Ionic.Zip;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Web.Plugin.Core;

namespace Quaneno.Web.Plugin
{
    public class BugCheckList
    {
        private const string FtpDomainName = "ftp.vendor.example";
        private const string SoftwareDefaultFtpDirectory = "/ExtraInfo/BugList/";
        private const string FtpUserName = "buglistreader";
        private const string FtpPassword = "<FTP_PASSWORD>";

        /// <summary>
        /// Folder URL used both for listing and for downloads; its trailing slash lets
        /// UpdateBugListFile append remote file names directly with Path.Combine.
        /// </summary>
        private static readonly string Address = "ftp://" + FtpDomainName + SoftwareDefaultFtpDirectory;

        /// <summary>
        /// Network and disk work runs here, before the instance is usable. ToolBugInfo is built
        /// once and never refreshed, so a newer list on the server takes effect only in a new
        /// instance.
        /// </summary>
        public BugCheckList(bool enable, BugListConfig bugListConfig)
        {
            BugListConfig = bugListConfig;
            ToolBugInfo = GetToolBugInfo(enable);
        }

        internal BugListConfig BugListConfig { get; }
        internal ToolBugInfo ToolBugInfo { get; }

        /// <summary>
        /// With enable false, or if downloading, extracting or parsing throws, this returns an
        /// empty ToolBugInfo whose HasBugInfo is false, and every CheckBugList call then returns
        /// false. The update runs before the load so the parse sees any freshly extracted XML.
        /// </summary>
        private ToolBugInfo GetToolBugInfo(bool enable)
        {
            if (!enable) return new ToolBugInfo();
            try
            {
                UpdateBugListFile();
                return LoadBugListXml();
            }
            catch (Exception)
            { 
                return new ToolBugInfo();
            }
        }

        /// <summary>
        /// Returns true only when the first item listing currentDeviceIndex also matches the chip
        /// or OTP id and an enabled action, and the dialog then closes with false or null. An
        /// explicit true answer, no match or any exception gives false, and items after the first
        /// match are never examined.
        /// </summary>
        public bool CheckBugList(int currentDeviceIndex, OtpId otpId, IBinFile binFile, WriterActionSetting config)
        {
            try
            {
                if (!CheckGeneralInfo(ToolBugInfo)) return false;
                foreach (BugItem bugItem in ToolBugInfo.BugItems)
                {
                    if(!bugItem.DeviceIndex.Contains(currentDeviceIndex)) continue;
                    
                    bool bodyValid = CheckBodyBug(bugItem.Body, binFile, otpId);
                    bool actionValid = CheckActionBug(bugItem.Function, config);
                    if (bodyValid && actionValid)
                    {
                        bool? result = ShowBugWindow(binFile, otpId, BugListConfig.Language);
                        return !(result == true);
                    }
                }
                return false;
            }
            catch
            {
                // ignored
            }

            return false;
        }

        /// <summary>
        /// Follows the same flow as the overload above, but the item's Function list must name
        /// function itself, compared case-insensitively, so a General entry matches here only when
        /// function is General.
        /// </summary>
        public bool CheckBugList(int currentDeviceIndex, OtpId otpId, IBinFile binFile, FunctionEnum function)
        {
            try
            {
                if (!CheckGeneralInfo(ToolBugInfo)) return false;
                foreach (BugItem bugItem in ToolBugInfo.BugItems)
                {
                    if(!bugItem.DeviceIndex.Contains(currentDeviceIndex)) continue;

                    bool bodyValid = CheckBodyBug(bugItem.Body, binFile, otpId);
                    bool actionValid = bugItem.Function.Contains(function.ToString(), StringComparer.OrdinalIgnoreCase);
                    if (bodyValid && actionValid)
                    {
                        bool? result = ShowBugWindow(binFile, otpId, BugListConfig.Language);
                        return !(result == true);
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
        /// Expects a Buglist root with an integer Version attribute and ToolInfo elements carrying
        /// Name, Version and BuildDate. Each ToolInfo holds Item elements with a Condition (Body,
        /// DeviceIndex, Function, optional Color) and Description elements keyed by a Language
        /// attribute. A missing file, root or Version, or any exception, returns an empty
        /// ToolBugInfo.
        /// </summary>
        private ToolBugInfo LoadBugListXml()
        {
            ToolBugInfo toolBugInfo = new ToolBugInfo();
            if (!File.Exists(BugListConfig.BugListXmlFilePath))
            {
                return toolBugInfo;
            }

            try
            {
                using (StreamReader sr = new StreamReader(BugListConfig.BugListXmlFilePath, true))
                {
                    XElement xe = XDocument.Load(sr).Element("Buglist");
                    if (xe == null) return new ToolBugInfo();
                    
                    XAttribute xVersion = xe.Attribute("Version");
                    if (xVersion == null) return new ToolBugInfo();

                    // Version is recorded even when no ToolInfo matches, because UpdateBugListFile
                    // compares it with the remote archive number; a non-integer value throws and
                    // empties the result.
                    int version = int.Parse(xVersion.Value);
                    toolBugInfo.Version = version;
                    
                    foreach (XElement toolXe in xe.Descendants("ToolInfo"))
                    {
                        XAttribute xName = toolXe.Attribute("Name");
                        XAttribute xVersionDate = toolXe.Attribute("Version");
                        XAttribute xBuildDateDate = toolXe.Attribute("BuildDate");
                        if (xName == null || xVersionDate == null || xBuildDateDate == null) continue;

                        string name = xName.Value;
                        string version1 = xVersionDate.Value;
                        string buildDate = xBuildDateDate.Value;
                        // Only ToolInfo entries whose three attributes equal the configured
                        // product, main version and build date exactly, case-sensitively,
                        // contribute; if several match, their items accumulate in one list.
                        if(BugListConfig.Product != name) continue;
                        if(BugListConfig.MainVersion != version1) continue;
                        if(BugListConfig.BuildDate != buildDate) continue;

                        toolBugInfo.HasBugInfo = true;
                        toolBugInfo.ToolName = name;
                        toolBugInfo.ToolVersion = version1;
                        toolBugInfo.ToolBuildDate = buildDate;
                        foreach (XElement itemElement in toolXe.Descendants("Item"))
                        {
                            BugItem bugItem = new BugItem();
                            XElement conditionElement = itemElement.Element("Condition");
                            // Condition, Body, DeviceIndex and Function are required: if any is
                            // missing, the null dereference is caught below and the whole list is
                            // discarded. Only Color is optional.
                            XElement bodyElement = conditionElement.Element("Body");
                            XElement deviceIndexElement = conditionElement.Element("DeviceIndex");
                            XElement functionElement = conditionElement.Element("Function");
                            XElement colorElement = conditionElement.Element("Color");
                            if (!string.IsNullOrEmpty(bodyElement.Value))
                            {
                                // Comma-separated entries are stored as split, without trimming,
                                // so "A, B" yields " B" with its leading space.
                                foreach (var body in bodyElement.Value.Split(',').ToList())
                                {
                                    bugItem.Body.Add(body);
                                }
                            }

                            if (!string.IsNullOrEmpty(deviceIndexElement.Value))
                            {
                                foreach (string deviceIndex in deviceIndexElement.Value.Split(',').ToList())
                                {
                                    // int.Parse accepts surrounding spaces but throws on any other
                                    // non-digit, which discards the whole list.
                                    bugItem.DeviceIndex.Add(int.Parse(deviceIndex));
                                }
                            }

                            if (!string.IsNullOrEmpty(functionElement.Value))
                            {
                                foreach (string function in functionElement.Value.Split(',').ToList())
                                {
                                    bugItem.Function.Add(function);
                                }
                            }

                            if (colorElement != null && !string.IsNullOrEmpty(colorElement.Value))
                            {
                                bugItem.Color = colorElement.Value;
                            }

                            foreach (XElement elementX in itemElement.Descendants("Description"))
                            {
                                if(elementX == null) continue;

                                string language = elementX.Attribute("Language").Value;
                                string description = elementX.Value;
                                // A missing Language attribute, or a language repeated within one
                                // item (duplicate key), throws and empties the whole result.
                                bugItem.Description.Add(language, description);
                            }
                            
                            toolBugInfo.BugItems.Add(bugItem);
                        }
                    }
                    
                    
                }

                return toolBugInfo;
            }
            catch (Exception)
            {
                return new ToolBugInfo();
            }
        }

        /// <summary>
        /// Picks the listed archive named FileName_N with the highest N and downloads and extracts
        /// it into LocalFolder, overwriting files, but only when N exceeds the local XML's Version.
        /// Example: with FileName "Tool", a listing of Tool_3.zip and Tool_12.zip, and local
        /// Version 10, Tool_12.zip is fetched; with local Version 12 nothing happens. The archive
        /// is deleted afterwards either way.
        /// </summary>
        private void UpdateBugListFile()
        {
            string fileName = BugListConfig.FileName + "_";
            List<string> ftpFiles = FTPService.GetFtpFolderFiles(Address, FtpUserName, FtpPassword, true, false);

            if (ftpFiles.Count == 0)
            {
                return;
            }

            Tuple<bool, string, int> foundVersion = new Tuple<bool, string, int>(false, string.Empty, 0);
            foreach (string ftpFile in ftpFiles)
            {
                string fileNameWithoutExtended = Path.GetFileNameWithoutExtension(ftpFile);
                if (fileNameWithoutExtended != null)
                {
                    // The name without its extension must be exactly the prefix followed by
                    // digits, ignoring case: Tool_12 and tool_12 match, but Tool_12b and Tool_v12
                    // do not. The digits land in group 2.
                    Match match = Regex.Match(fileNameWithoutExtended, @"^("+fileName+@")(\d+)$", RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        // A digit run too large for int throws here, and the catch in
                        // GetToolBugInfo then leaves the list empty.
                        int number = int.Parse(match.Groups[2].Value);
                        // The matching name with the highest number in the listing is used.
                        if (foundVersion.Item1 && number <= foundVersion.Item3) continue;
                        foundVersion = new Tuple<bool, string, int>(true, ftpFile, number);
                    }
                }
            }

            if (!foundVersion.Item1)
            {
                return;
            }

            if (File.Exists(BugListConfig.BugListXmlFilePath))
            {
                ToolBugInfo localToolBugInfo = LoadBugListXml();
                // Equal numbers skip the download, so a server archive must carry a strictly
                // higher number than the local Version to replace it.
                if (foundVersion.Item3 <= localToolBugInfo.Version)
                {
                    return;
                }
            }

            string ftpDLAddress = Path.Combine(Address, foundVersion.Item2);
            // This must equal the path where DownloadFtpFile saves the file, which joins the
            // target folder with the remote file name.
            string localDLPath = Path.Combine(BugListConfig.LocalFolder, foundVersion.Item2);

            try
            {
                bool downloadReady = FTPService.DownloadFtpFile(FtpUserName, FtpPassword, ftpDLAddress, BugListConfig.LocalFolder, false);
                if (!downloadReady)
                {
                    // A failed download deletes the local XML, so LoadBugListXml then finds no
                    // file and bug checks stay off until a later download succeeds.
                    File.Delete(BugListConfig.BugListXmlFilePath);
                    return;
                }

                using (ZipFile zip = ZipFile.Read(localDLPath))
                {
                    foreach (ZipEntry ze in zip)
                    {
                        // Entries whose resolved path would land outside LocalFolder, such as
                        // names with .. segments or absolute names, are not extracted.
                        if (!IsInsideFolder(BugListConfig.LocalFolder, ze.FileName)) continue;
                        ze.Extract(BugListConfig.LocalFolder, ExtractExistingFileAction.OverwriteSilently);
                    }
                }
            }
            finally
            {
                if (File.Exists(localDLPath))
                {
                    File.Delete(localDLPath);
                }
            }

        }

        /// <summary>
        /// Resolves both paths to absolute form and tests, case-insensitively, whether the entry's
        /// path begins with the folder path plus a trailing separator. The added separator keeps a
        /// sibling such as Data2 from passing as inside Data. A null or empty folder means the
        /// current directory, and paths that make GetFullPath throw return false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string entryName)
        {
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }

                string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
                return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool CheckGeneralInfo(ToolBugInfo toolBug)
        {
            if (!toolBug.HasBugInfo) return false;
            if (toolBug.ToolName != BugListConfig.Product) return false;
            if (toolBug.ToolVersion != BugListConfig.MainVersion) return false;
            if (toolBug.ToolBuildDate != BugListConfig.BuildDate) return false;

            return true;
        }
        
        /// <summary>
        /// Body entries match when any of them converts to the bin file's chip family or any
        /// converts to the given OTP id; with binFile null, only the OTP test applies.
        /// </summary>
        private static bool CheckBodyBug(List<string> bodyList, IBinFile binFile, OtpId otpId)
        {
            bool isBinExist = false;
            if (binFile != null)
            {
                foreach (string body in bodyList)
                {
                    if (ChipUtility.ConvertChipFamily(body) == binFile.Chip.ChipFamily)
                    {
                        isBinExist = true;
                        break;
                    }
                }
            }

            bool isOtpExist = false;
            foreach (string body in bodyList)
            {
                if (ChipUtility.ConvertOtpId(body) == otpId)
                {
                    isOtpExist = true;
                    break;
                }
            }

            return isBinExist || isOtpExist;
        }

        /// <summary>
        /// Returns true when an enabled action in config is named in bugFunctions, compared
        /// case-insensitively. Chip actions count only under ChipEnable and external-memory actions
        /// only under ExtMemEnable. Example: ChipEnable and ChipProgram set with the list
        /// [OtpProgram] gives true, but ChipProgram set with ChipEnable off does not.
        /// </summary>
        private bool CheckActionBug(List<string> bugFunctions, WriterActionSetting config)
        {
            if (config == null) return false;

            if (config.ChipEnable)
            {
                if (config.MtpErase)
                {
                    if (bugFunctions.Contains(FunctionEnum.MtpErase.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }


                if (config.ChipBlankCheck)
                {
                    if (bugFunctions.Contains(FunctionEnum.OtpBlankCheck.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }


                if (config.ChipProgram)
                {
                    if (bugFunctions.Contains(FunctionEnum.OtpProgram.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }


                if (config.ChipVerify)
                {
                    if (bugFunctions.Contains(FunctionEnum.OtpVerify.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }


                if (config.ChipProtect)
                {
                    if (bugFunctions.Contains(FunctionEnum.OtpProtect.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }
            }

            
            if (config.ExtMemEnable)
            {
                if (config.ExtMemErase)
                {
                    if (bugFunctions.Contains(FunctionEnum.ExternalErase.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }
                                    

                if (config.ExtMemBlankCheck)
                {
                    if (bugFunctions.Contains(FunctionEnum.ExternalBlankCheck.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }
                                    

                if (config.ExtMemProgram)
                {
                    if (bugFunctions.Contains(FunctionEnum.ExternalProgram.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }
                                    

                if (config.ExtMemVerify)
                {
                    if (bugFunctions.Contains(FunctionEnum.ExternalVerify.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
                }

            }


            if (config.RollingCodeEnable)
            {
                if (bugFunctions.Contains(FunctionEnum.RollingCode.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
            }
            
            
            if (config.EnforceProgram)
            {
                if (bugFunctions.Contains(FunctionEnum.EnforceProgram.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
            }


            if (config.IsSupportWritingTimes)
            {
                if (bugFunctions.Contains(FunctionEnum.WritingTime.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
            }


            // A General entry matches any non-null config, whatever its flags.
            if (bugFunctions.Contains(FunctionEnum.General.ToString(), StringComparer.OrdinalIgnoreCase)) return true;
            
            return false;
        }

        /// <summary>
        /// The dialog receives the whole ToolBugInfo rather than only the matched item, together
        /// with the bin file, OTP id and language. Its nullable result is passed back unchanged.
        /// </summary>
        private bool? ShowBugWindow(IBinFile binFile, OtpId otpId, string language)
        {
            BugInfoViewModel viewModel = new BugInfoViewModel(ToolBugInfo, binFile, otpId, language);
            return DialogService.ShowDialog<BugInfoView>(this, viewModel, true);
        }
    }

    /// <summary>
    /// Holds the result of parsing the local list: Version is the list-wide number compared with
    /// remote archive numbers, and HasBugInfo and the three tool fields are set only when a
    /// ToolInfo matched.
    /// </summary>
    internal class ToolBugInfo
    {
        public int Version { get; set; }
        public bool HasBugInfo { get; set; }
        public string ToolName { get; set; } = string.Empty;
        public string ToolVersion { get; set; } = string.Empty;
        public string ToolBuildDate { get; set; } = string.Empty;
        public List<BugItem> BugItems { get; set; } = new List<BugItem>();
    }

    /// <summary>
    /// Body, DeviceIndex and Function come from comma-separated values, and Description maps each
    /// Language attribute to its text.
    /// </summary>
    internal class BugItem
    {
        public List<string> Body { get; set; } = new List<string>();
        public List<int> DeviceIndex { get; set; } = new List<int>();
        public List<string> Function { get; set; } = new List<string>();
        public string Color { get; set; } = string.Empty;

        public Dictionary<string, string> Description { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// Holds the flags read by CheckActionBug. The Chip and ExtMem operation flags are considered
    /// only while ChipEnable or ExtMemEnable respectively is set, and MtpErase belongs to the chip
    /// group.
    /// </summary>
    public class WriterActionSetting
    {
        public bool ChipEnable { get; set; }
        public bool MtpErase { get; set; }
        public bool ChipBlankCheck { get; set; }
        public bool ChipProgram { get; set; }
        public bool ChipVerify { get; set; }
        public bool ChipProtect { get; set; }

        public bool ExtMemEnable { get; set; }
        public bool ExtMemErase { get; set; }
        public bool ExtMemBlankCheck { get; set; }
        public bool ExtMemProgram { get; set; }
        public bool ExtMemVerify { get; set; }

        public bool RollingCodeEnable { get; set; }
        public bool EnforceProgram { get; set; }
        public bool IsSupportWritingTimes { get; set; }
    }
}
