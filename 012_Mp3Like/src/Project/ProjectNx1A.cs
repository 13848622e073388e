/*
 * Exports, imports and validates an NX1A project in two stages. The first stage handles the Q-Code
 * project through the handler that a QCodeDomain, loaded from the tool directory, returns for the
 * family. The second stage handles the SPI projects that the Q-Code project lists, using
 * ProjectSpi. Each public operation opens and disposes its own domain, gives the handler this
 * object's config path and project directory, and reaches the SPI stage only after the Q-Code
 * stage succeeds. Failures and exceptions come back as a false result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;
using Quaneno.Bin;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.Tools;

namespace Mp3Like.Project
{
    /// <summary>
    /// Project manager for NX1A tool
    /// </summary>
    internal class ProjectNx1A : IImportExportFile
    {
        /// <summary>
        /// Splits a tool line into a name N, a major V1 and a minor V2, with an optional alpha or
        /// beta tag. N is lazy, so it stops at the first spot followed by optional spaces, one to
        /// four digits, a dot and more digits. For example, "Q-Code 1.25 beta" gives N "Q-Code", V1
        /// "1" and V2 "25". Digits joined to a name go into V1, so "Tool12.3" gives N "Tool" and V1
        /// "12". The end is not anchored, so any text after the minor is ignored.
        /// </summary>
        private const string RegexPattern = @"^(?<N>.*?)\s*(?<V1>\d{1,4})\.(?<V2>\d{1,4})(\s+((?<SA>alpha)|(?<SB>beta)))?";

        /// <summary>
        /// Export passes this file to FileUtility.DecryptFile after a successful Q-Code export, and
        /// GetSpiProjectPaths reads the decrypted output.
        /// </summary>
        public string ConfigPath { get; private set; }
        /// <summary>
        /// Both the Q-Code handler and ProjectSpi use this folder, and Export looks for the SPI
        /// project file directly inside it by file name.
        /// </summary>
        public string ProjectDirectory { get; private set; }
        /// <summary>
        /// Every operation builds a new QCodeDomain from this folder.
        /// </summary>
        public string ToolDirectory { get; private set; }
        /// <summary>
        /// Given to each ProjectSpi created here.
        /// </summary>
        public string SpiToolDirectory { get; private set; }

        /// <summary>
        /// Stores the four paths without checking them. SetConfigPath and SetProjectDirectory can
        /// replace the first two later.
        /// </summary>
        public ProjectNx1A(string configPath, string projectDirectory, string toolDirectory, string spiToolDirectory)
        {
            this.ConfigPath = configPath;
            this.ProjectDirectory = projectDirectory;
            this.ToolDirectory = toolDirectory;
            this.SpiToolDirectory = spiToolDirectory;
        }

        /// <summary>
        /// Export
        /// </summary>
        /// <param name="config"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            // Declared before the try so the catch can still return whatever resource paths were
            // collected before an exception.
            List<string> resourcePath = new List<string>();
            try
            {
                NyChipFamily family = NyChipFamily.Nx1A;
                string toolPath = this.ToolDirectory;
                string cfgPath = this.ConfigPath;
                string projectDirectory = this.ProjectDirectory;
                string spiToolPath = this.SpiToolDirectory;

                List<string> qCodeSpiProjectList = new List<string>();
                bool isSuccessExportQCode = false;

                // The domain lives only inside this block. The Q-Code stage, and the reading of
                // the SPI list, both finish before it is disposed.
                using (QCodeDomain domain = new QCodeDomain(toolPath))
                {
                    domain.Load();

                    IImportExportFile projectInfo = domain.GetImportExportProject(family);
                    // When the domain has no handler for the family, the method returns a failed
                    // result with an empty resource list and runs no export.
                    if (projectInfo == null)
                    {
                        return new ExportProjectResult()
                        {
                            IsExport = false,
                            ResourcePath = resourcePath
                        };
                    }

                    // The handler receives this object's paths first, so that its Export works on
                    // this project's config and folder.
                    projectInfo.SetConfigPath(cfgPath);
                    projectInfo.SetProjectDirectory(projectDirectory);
                    ExportProjectResult result = projectInfo.Export(config, filePath);
                    isSuccessExportQCode = result.IsExport;
                    resourcePath.AddRange(result.ResourcePath);

                    // The SPI list is read only after a successful Q-Code export, from the
                    // decrypted config, while the domain is still open.
                    if (isSuccessExportQCode)
                    {
                        FileUtility.DecryptFile(cfgPath, out string projectConfigFile);
                        qCodeSpiProjectList = domain.GetSpiProjectPaths(projectConfigFile, NyChipFamily.Nx1A);
                    }
                }

                // NX1A tool export error
                if (!isSuccessExportQCode)
                {
                    return new ExportProjectResult()
                    {
                        IsExport = false,
                        ResourcePath = resourcePath
                    };
                }

                // From here on the domain is disposed, and the Q-Code export is known to have
                // succeeded.
                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolPath);

                // Only export the first one
                string spiProjectName = string.Empty;
                // Path.GetFileName drops any folder part, so "sub/voice" becomes "voice" and the
                // file is then looked for directly in projectDirectory. An entry with no file
                // name, such as a path ending in a separator, is skipped.
                foreach (string projectPath in qCodeSpiProjectList)
                {
                    string projectName = Path.GetFileName(projectPath.ToString());
                    if (string.IsNullOrEmpty(projectName) == false)
                    {
                        spiProjectName = projectName;
                        break;
                    }
                }

                // With no usable entry, the name is empty and the path ends in the separator:
                // "C:\p" becomes "C:\p\". File.Exists returns false for that folder path, so
                // spiFilePath is cleared.
                string spiFilePath = string.Format("{0}{1}{2}", projectDirectory, Path.DirectorySeparatorChar, spiProjectName);
                if (File.Exists(spiFilePath) == false)
                {
                    spiFilePath = string.Empty;
                }

                ToolConfigFile toolCfg = config.ToolConfig;
                // A file that was found is still dropped when the tool config selects the Flexible
                // voice sentence type. In that case, as when the file is missing, spi.Export
                // receives an empty path.
                if (string.IsNullOrEmpty(spiFilePath) == false && toolCfg.SpiVoiceSentence == SpiVoiceSentenceType.Flexible)
                {
                    spiFilePath = string.Empty;
                }

                ExportProjectResult spiResult = spi.Export(config, spiFilePath);

                // The SPI resource paths come after the Q-Code ones in the list.
                resourcePath.AddRange(spiResult.ResourcePath);

                return new ExportProjectResult()
                {
                    IsExport = true,
                    ResourcePath = resourcePath
                };
            }
            catch (Exception ex)
            {
                // An exception from either stage becomes a failed result that carries the resource
                // paths gathered up to that point.
                string err = ex.Message;
                return new ExportProjectResult()
                {
                    IsExport = false,
                    ResourcePath = resourcePath
                };
            }
        }

        /// <summary>
        /// Import
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool Import(string filePath)
        {
            // Imports the Q-Code project first. Only if that succeeds does it import each SPI
            // project listed, stopping at the first SPI failure; this method does not undo SPI
            // imports that already ran.
            try
            {
                NyChipFamily family = NyChipFamily.Nx1A;
                string toolPath = this.ToolDirectory;
                string configPath = this.ConfigPath;
                string projectDirectory = this.ProjectDirectory;
                string spiToolDirectory = this.SpiToolDirectory;

                bool isSuccess = false;
                List<string> spiProjectList = new List<string>();

                using (QCodeDomain domain = new QCodeDomain(toolPath))
                {
                    domain.Load();

                    IImportExportFile projectInfo = domain.GetImportExportProject(family);
                    // The concrete ImportExportNx1A type is needed to set its paths directly and
                    // to call GetSpiProjectPathList. A null handler, or a handler of another type,
                    // makes the import return false.
                    ImportExportNx1A projectQCode = projectInfo as ImportExportNx1A;
                    if (projectQCode == null)
                    {
                        return false;
                    }

                    projectQCode.ConfigPath = configPath;
                    projectQCode.ProjectDirectory = projectDirectory;

                    isSuccess = projectInfo.Import(filePath);
                    if (isSuccess)
                    {
                        // The SPI paths come from the imported file, not from the decrypted
                        // ConfigPath as in Export. They are passed on exactly as listed, without
                        // Export's name-only lookup.
                        spiProjectList = projectQCode.GetSpiProjectPathList(filePath);
                    }
                }

                if (!isSuccess)
                {
                    return false;
                }

                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolDirectory);

                // Projects are imported in list order. An empty list still ends in success.
                foreach (string spiFilePath in spiProjectList)
                {
                    if (spi.Import(spiFilePath) == false)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Parser
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool Parser(string filePath, out string errorMsg)
        {
            errorMsg = string.Empty;

            // Validates without importing. The Q-Code handler parses the file, a project using
            // common OTP code is refused, and then each listed SPI project is parsed. errorMsg
            // starts empty and each step that writes it overwrites it, so after a failure it holds
            // the message from the failing step.
            try
            {
                NyChipFamily family = NyChipFamily.Nx1A;
                string toolPath = this.ToolDirectory;
                string configPath = this.ConfigPath;
                string projectDirectory = this.ProjectDirectory;
                string spiToolDirectory = this.SpiToolDirectory;

                bool isSuccess = false;
                List<string> spiProjectList = new List<string>();

                string commonOtpCodeBinPath = string.Empty;
                bool isCommonOtpCode = false;

                using (QCodeDomain domain = new QCodeDomain(toolPath))
                {
                    domain.Load();

                    IImportExportFile projectInfo = domain.GetImportExportProject(family);
                    ImportExportNx1A projectQCode = projectInfo as ImportExportNx1A;
                    if (projectQCode == null)
                    {
                        return false;
                    }

                    projectQCode.ConfigPath = configPath;
                    projectQCode.ProjectDirectory = projectDirectory;

                    // Reaching this call requires a handler of the concrete NX1A type, as in
                    // Import.
                    isSuccess = projectInfo.Parser(filePath, out errorMsg);
                    if (isSuccess)
                    {
                        spiProjectList = projectQCode.GetSpiProjectPathList(filePath);

                        // Both OTP checks read the file that was just parsed. Either one on its
                        // own is enough to reject the project below.
                        isCommonOtpCode = projectQCode.IsEnableCommonOtpCode(filePath);
                        commonOtpCodeBinPath = projectQCode.GetCommonOtpCodeBinPath(filePath);
                    }
                }

                if (!isSuccess)
                {
                    return false;
                }

                // Disable Common Otp setting in Qcode.config
                if (isCommonOtpCode == true || string.IsNullOrEmpty(commonOtpCodeBinPath) == false)
                {
                    // The rejection reuses the bin-version message with "Common OTP Code" as its
                    // argument, and it happens before any SPI project is parsed.
                    string formarMsg = MessageDictionary.GetMessage(Quaneno.Mp3Like.Core.MessageId.BinFileVersionWrongFromProject);
                    errorMsg = string.Format(formarMsg, "Common OTP Code");
                    return false;
                }

                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolDirectory);

                // isSuccess is still true here, so it stays true when the list is empty or every
                // SPI project parses. The first failure stops the loop and leaves that project's
                // message in errorMsg.
                foreach (string spiFilePath in spiProjectList)
                {
                    if (spi.Parser(spiFilePath, out errorMsg) == false)
                    {
                        isSuccess = false;
                        break;
                    }
                }

                return isSuccess;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }
        #region Private Method

        /// <summary>
        /// Check Common Otp Bin file version
        /// </summary>
        /// <param name="commonOtpCodeBinPath"></param>
        /// <param name="qCodeMajor"></param>
        /// <param name="qCodeMinor"></param>
        private bool CheckCommonOtpCodeBinFile(string commonOtpCodeBinPath, string qCodeMajor, string qCodeMinor, out string message)
        {
            // Succeeds only when the bin file lists two matching entries: a DALSAFEN_NX1 entry at
            // the installed tool's version, and a Q-Code entry at qCodeMajor and qCodeMinor. Every
            // rejection sets message to the bin-version message with the file name. An exception,
            // however, returns false with message left empty.
            message = string.Empty;
            try
            {
                // Item1 says whether tool information could be read from the bin file. Each string
                // in Item2 is tested below with SupportToolFromString.
                Tuple<bool, List<string>> binyResult = BinFileManager.GetBinFileToolInformation(commonOtpCodeBinPath);

                string binFileName = Path.GetFileName(commonOtpCodeBinPath);

                if (binyResult.Item1 == false)
                {
                    string format = MessageDictionary.GetMessage(Quaneno.Mp3Like.Core.MessageId.BinFileVersionWrongFromProject);
                    message = string.Format(format, binFileName);
                    return false;
                }

                List<string> dalsafenToolInfoList = binyResult.Item2;

                // The expected DALSAFEN_NX1 version comes from the installed tool's info, so the
                // bin file must name exactly that major and minor.
                IToolInfo nxyInfo = ToolInfoManager.GetInfo(ToolId.DALSAFEN_NX1);
                if (nxyInfo == null)
                {
                    string format = MessageDictionary.GetMessage(Quaneno.Mp3Like.Core.MessageId.BinFileVersionWrongFromProject);
                    message = string.Format(format, binFileName);
                    return false;
                }

                string dalsafenNx1Major = nxyInfo.Version.Major;
                string dalsafenNx1Minor = nxyInfo.Version.Minor;

                // Any single string in the list that matches is enough for each tool.
                bool checkDalsafenNx1 = dalsafenToolInfoList.Any(toolInfo => this.SupportToolFromString(toolInfo, "DALSAFEN_NX1", dalsafenNx1Major, dalsafenNx1Minor));

                bool checkQCode = dalsafenToolInfoList.Any(toolInfo => this.SupportToolFromString(toolInfo, "Q-Code", qCodeMajor, qCodeMinor));

                // Both matches are required. For example, a matching Q-Code entry with no matching
                // DALSAFEN_NX1 entry still fails.
                if (!(checkDalsafenNx1 & checkQCode))
                {
                    string format = MessageDictionary.GetMessage(Quaneno.Mp3Like.Core.MessageId.BinFileVersionWrongFromProject);
                    message = string.Format(format, binFileName);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Check tool from bin file
        /// </summary>
        /// <param name="text"></param>
        /// <param name="toolName"></param>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <returns></returns>
        public bool SupportToolFromString(string text, string toolName, string major, string minor)
        {
            try
            {
                // IgnoreCase only affects the alpha and beta tags; the comparisons below are
                // ordinal. So "q-code" fails against "Q-Code", and a major of "01" fails against
                // "1". Text that does not match leaves every group empty, which fails against any
                // non-empty name. Null text throws, and the catch turns that into false.
                Regex regex = new Regex(RegexPattern, RegexOptions.IgnoreCase);
                Match match = regex.Match(text);

                if (match.Groups["N"].Value != toolName)
                {
                    return false;
                }

                if (match.Groups["V1"].Value != major)
                {
                    return false;
                }

                if (match.Groups["V2"].Value != minor)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Set ConfigPath
        /// </summary>
        /// <param name="path"></param>
        public void SetConfigPath(string path)
        {
            // The new path is handed to the Q-Code handler on the next operation, and Export also
            // decrypts it to find the SPI list.
            this.ConfigPath = path;
        }

        /// <summary>
        /// ProjectDirectory serves both the Q-Code handler and ProjectSpi, so this changes both on
        /// the next operation.
        /// </summary>
        public void SetProjectDirectory(string path)
        {
            this.ProjectDirectory = path;
        }
    }
}
