/*
 * Exports, imports and validates an NX1EF project in two stages. First the Q-Code project is
 * handled through the handler that a QCodeDomain, loaded from the tool directory, gives for the
 * family. Then the SPI projects it lists are handled through ProjectSpi. Each operation creates
 * and disposes its own domain, passes it this object's config path and project directory, and
 * starts the SPI stage only after the Q-Code stage succeeds. Export fails if either stage fails.
 * Errors and exceptions come back as false results instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;

namespace Mp3Like.Project
{
    /// <summary>
    /// Project manager for Nx1EF tool
    /// </summary>
    internal class ProjectNx1EF : IImportExportFile
    {
        /// <summary>
        /// Export decrypts this file after the Q-Code export to read the SPI project list.
        /// </summary>
        public string ConfigPath { get; private set; }
        /// <summary>
        /// Used both by the Q-Code handler and as the folder where SPI project files are looked up
        /// by name.
        /// </summary>
        public string ProjectDirectory { get; private set; }
        /// <summary>
        /// Each operation builds a new QCodeDomain from this folder.
        /// </summary>
        public string ToolDirectory { get; private set; }
        /// <summary>
        /// Given to every ProjectSpi this class creates.
        /// </summary>
        public string SpiToolDirectory { get; private set; }

        /// <summary>
        /// Stores the paths without checking them. The config path and project directory can be
        /// replaced later through the setters.
        /// </summary>
        public ProjectNx1EF(string configPath, string projectDirectory, string toolDirectory, string spiToolDirectory)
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
            // Kept outside the try so that a failure result can still carry the paths already
            // gathered.
            List<string> resourcePath = new List<string>();
            try
            {
                NyChipFamily family = NyChipFamily.Nx1EF;
                string toolPath = this.ToolDirectory;
                string cfgPath = this.ConfigPath;
                string projectDirectory = this.ProjectDirectory;
                string spiToolPath = this.SpiToolDirectory;

                List<string> qCodeSpiProjectList = new List<string>();
                bool isSuccessExportQCode = false;

                // All work that needs the domain, including reading the SPI list, happens before
                // the using block disposes it.
                using (QCodeDomain domain = new QCodeDomain(toolPath))
                {
                    domain.Load();

                    IImportExportFile projectInfo = domain.GetImportExportProject(family);
                    // No handler for NX1EF: the method returns failure with an empty list and
                    // exports nothing.
                    if (projectInfo == null)
                    {
                        return new ExportProjectResult()
                        {
                            IsExport = false,
                            ResourcePath = resourcePath
                        };
                    }

                    projectInfo.SetConfigPath(cfgPath);
                    projectInfo.SetProjectDirectory(projectDirectory);
                    ExportProjectResult result = projectInfo.Export(config, filePath);
                    isSuccessExportQCode = result.IsExport;
                    resourcePath.AddRange(result.ResourcePath);

                    // The SPI paths are taken from the decrypted config, and only after a
                    // successful Q-Code export.
                    if (isSuccessExportQCode)
                    {
                        FileUtility.DecryptFile(cfgPath, out string projectConfigFile);
                        qCodeSpiProjectList = domain.GetSpiProjectPaths(projectConfigFile, NyChipFamily.Nx1EF);
                    }
                }

                // EF tool export error
                if (!isSuccessExportQCode)
                {
                    return new ExportProjectResult()
                    {
                        IsExport = false,
                        ResourcePath = resourcePath
                    };
                }

                // The Q-Code stage succeeded, so the SPI stage runs with the paths collected
                // above.
                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolPath);

                // Only export the first one
                string spiProjectName = string.Empty;
                // Path.GetFileName keeps only the name, so "sub/voice" is looked for as "voice"
                // directly in projectDirectory. Entries that yield no name are skipped.
                foreach (string projectPath in qCodeSpiProjectList)
                {
                    string projectName = Path.GetFileName(projectPath.ToString());
                    if (string.IsNullOrEmpty(projectName) == false)
                    {
                        spiProjectName = projectName;
                        break;
                    }
                }

                // An empty name leaves a path ending in the separator, which names a folder.
                // File.Exists returns false for it, so the path becomes empty.
                string spiFilePath = string.Format("{0}{1}{2}", projectDirectory, Path.DirectorySeparatorChar, spiProjectName);
                if (File.Exists(spiFilePath) == false)
                {
                    spiFilePath = string.Empty;
                }

                ToolConfigFile toolCfg = config.ToolConfig;
                // With the Flexible voice sentence type, a file that exists is still replaced by
                // an empty path before spi.Export is called.
                if (string.IsNullOrEmpty(spiFilePath) == false && toolCfg.SpiVoiceSentence == SpiVoiceSentenceType.Flexible)
                {
                    spiFilePath = string.Empty;
                }

                ExportProjectResult spiResult = spi.Export(config, spiFilePath);

                // An SPI failure fails the whole export. The result then leaves out the SPI
                // resource paths but still carries the Q-Code ones already gathered.
                if (spiResult.IsExport == false)
                {
                    // SPI export error
                    return new ExportProjectResult()
                    {
                        IsExport = false,
                        ResourcePath = resourcePath
                    };
                }

                resourcePath.AddRange(spiResult.ResourcePath);

                return new ExportProjectResult()
                {
                    IsExport = true,
                    ResourcePath = resourcePath
                };
            }
            catch (Exception ex)
            {
                // An exception from either stage gives a failed result holding whatever resource
                // paths were gathered before it.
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
            // Imports the Q-Code project, then each SPI project it lists, in order. The first
            // failure returns false, and SPI imports that already ran are not undone here.
            try
            {
                NyChipFamily family = NyChipFamily.Nx1EF;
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
                    // The concrete ImportExportNx1EF type is needed to set its paths and to call
                    // GetSpiProjectPathList. If the cast fails, the import returns false.
                    ImportExportNx1EF projectQCode = projectInfo as ImportExportNx1EF;
                    if (projectQCode == null)
                    {
                        return false;
                    }

                    projectQCode.ConfigPath = configPath;
                    projectQCode.ProjectDirectory = projectDirectory;

                    isSuccess = projectInfo.Import(filePath);
                    if (isSuccess)
                    {
                        // The SPI list is read from the imported file itself and used as given,
                        // unlike Export, which reads it from the decrypted config.
                        spiProjectList = projectQCode.GetSpiProjectPathList(filePath);
                    }
                }

                if (!isSuccess)
                {
                    return false;
                }

                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolDirectory);

                foreach (string spiFilePath in spiProjectList)
                {
                    if (spi.Import(spiFilePath) == false)
                    {
                        return false;
                    }
                }

                // A project that lists no SPI projects still counts as imported.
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

            // Validates in this order: the Q-Code file, the common OTP rejection, then each SPI
            // project. errorMsg is overwritten by each step that sets it, so after a failure it
            // holds that step's message.
            try
            {
                NyChipFamily family = NyChipFamily.Nx1EF;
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
                    ImportExportNx1EF projectQCode = projectInfo as ImportExportNx1EF;
                    if (projectQCode == null)
                    {
                        return false;
                    }

                    projectQCode.ConfigPath = configPath;
                    projectQCode.ProjectDirectory = projectDirectory;

                    // The handler parses the file with this object's paths already applied.
                    isSuccess = projectInfo.Parser(filePath, out errorMsg);
                    if (isSuccess)
                    {
                        spiProjectList = projectQCode.GetSpiProjectPathList(filePath);

                        // Both checks read the parsed file. Either an enabled flag or a non-empty
                        // bin path is enough to reject the project.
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
                    // The message is the bin-version text with "Common OTP Code" as its argument,
                    // and it is set before any SPI project is parsed.
                    string formarMsg = MessageDictionary.GetMessage(Quaneno.Mp3Like.Core.MessageId.BinFileVersionWrongFromProject);
                    errorMsg = string.Format(formarMsg, "Common OTP Code");
                    return false;
                }

                ProjectSpi spi = new ProjectSpi(projectDirectory, spiToolDirectory);

                // The loop stops at the first SPI parse failure. An empty list keeps isSuccess
                // true.
                foreach (string spiFilePath in spiProjectList)
                {
                    if (spi.Parser(spiFilePath, out errorMsg) == false)
                    {
                        isSuccess = false;
                        break;
                    }
                }

                // True only when the Q-Code parse and every SPI parse succeeded.
                return isSuccess;
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Set ConfigPath
        /// </summary>
        /// <param name="path"></param>
        public void SetConfigPath(string path)
        {
            // The next operation hands this path to the Q-Code handler, and Export also decrypts
            // it to get the SPI list.
            this.ConfigPath = path;
        }

        /// <summary>
        /// Changes the folder used by both the Q-Code handler and ProjectSpi on the next operation.
        /// </summary>
        public void SetProjectDirectory(string path)
        {
            this.ProjectDirectory = path;
        }
    }
}
