/*
 * Handles import, export and validation of Ny2A project files by driving DomainApi_MP3Like, which
 * is created, loaded and disposed inside each operation. Import extracts a project, or generates
 * the default one, into the configuration file at ConfigPath, encrypts that file in place, and
 * puts resource files in ProjectDirectory. Export decrypts that configuration and then takes one
 * of two paths. It either generates a fresh default project from the current audio list, or merges
 * the list into the stored configuration and copies ProjectDirectory's files beside the output.
 * Parser checks support, test-extracts into temporary locations and deletes them afterwards. The
 * public methods catch errors and report them as false or IsExport = false.
 */
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QTone.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using IO = System.IO;

namespace Mp3Like.Project
{
    /// <summary>
    /// ConfigPath and ToolDirectory are not declared here and come from AbstractProjectQTone; this
    /// class adds ProjectDirectory, the folder for extracted resource files.
    /// </summary>
    internal class ProjectNy2A : AbstractProjectQTone
    {
        /// <summary>
        /// All three paths are stored exactly as given; none is checked for existence at
        /// construction.
        /// </summary>
        public ProjectNy2A(string configPath, string projectDirectory, string toolDirectory)
        {
            ConfigPath = configPath;
            ToolDirectory = toolDirectory;
            ProjectDirectory = projectDirectory;
        }

        /// <summary>
        /// Import fills this folder with extracted resources, or deletes it for the default
        /// project, and ExportMergeProject copies its top-level files out.
        /// </summary>
        public string ProjectDirectory { get; private set; }

        public override void SetProjectDirectory(string path)
        {
            ProjectDirectory = path;
        }

        /// <summary>
        /// The literal "default", in any letter case, selects the built-in blank project instead of
        /// a file path; true means the configuration was written and then encrypted in place.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                var projDir = ProjectDirectory;
                var configPath = ConfigPath;
                var toolPath = ToolDirectory;

                if (string.Compare(filePath, "default", System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The blank configuration is written first, and then the resource folder is
                    // removed, since the default project has no resources.
                    WriteDefaultFile(configPath, toolPath);
                    DirectoryUtils.DeleteDirectory(projDir);
                }
                else
                {
                    // LoadProjectProfiler lets its errors through and reports a failed export, so
                    // a failed load skips encryption below and returns false.
                    if (!LoadProjectProfiler(filePath, configPath, projDir, toolPath))
                    {
                        return false;
                    }
                }
                // Both branches leave a plain configuration at configPath; it is encrypted in
                // place here, and Export expects to find it in this encrypted form.
                FileUtility.EncryptFile(configPath);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by EncryptFile, is reported only as false; the
                // message is not passed on.
                var errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// isDefault chooses between generating a blank project from the current audio list and
        /// merging that list into the stored configuration; the decrypted copy goes to a path
        /// chosen by FileUtility.DecryptFile.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig projectConfig, string filePath)
        {
            try
            {
                var config = projectConfig;
                var configPath = ConfigPath;
                var toolPath = ToolDirectory;
                var isDefault = IsDefaultProject(config.ToolConfig);

                // A missing or empty configuration, such as before any Import, is rebuilt as the
                // default project and encrypted. The decrypt step below then always has an
                // encrypted file to read, and the export is forced onto the default branch.
                if (!File.Exists(configPath) || IsEmptyFile(configPath))
                {
                    isDefault = true;
                    WriteDefaultFile(configPath, toolPath);
                    FileUtility.EncryptFile(configPath);
                }

                FileUtility.DecryptFile(configPath, out var decryptFilePath);
                return ExportFile(config, decryptFilePath, filePath, toolPath, isDefault);
            }
            catch (Exception ex)
            {
                // Exceptions rethrown through the ExportFile chain end here as IsExport = false.
                var errorMessage = ex.Message;
                return new ExportProjectResult { IsExport = false };
            }
        }

        /// <summary>
        /// Validation works by actually extracting the project. A supported file that fails to
        /// extract is still rejected, with the MessageDictionary text for key 16 instead of the
        /// chip-specific key 14.
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            var lchipXXeTypeName = EnumUtils.GetString(NyChipFamily.Ny2A);
            var errorParserProject = MessageDictionary.GetMessage(14);
            errorMsg = string.Empty;
            var toolPath = ToolDirectory;
            var projectDir = ProjectDirectory;
            string tempImport = string.Empty, tempExport = string.Empty, tempProjectPath = string.Empty;
            try
            {
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    domain.Load();

                    var isSupport = domain.SupportProject(filePath);
                    if (!isSupport)
                    {
                        // Key 14 is used as a format string that takes the chip family's display
                        // name.
                        errorMsg = string.Format(errorParserProject, lchipXXeTypeName);
                        return false;
                    }

                    // GetTempFileName creates an empty temporary file. Its name with a .prj
                    // extension is the extraction target, and an Ny2Temp folder under the temp
                    // path receives resources. Only the success of the extraction is used.
                    tempImport = Path.GetTempFileName();
                    tempExport = Path.GetTempPath() + "Ny2Temp";
                    tempProjectPath = Path.ChangeExtension(tempImport, ".prj");
                    var resultExportProject = domain.ExportProject(filePath, tempProjectPath, tempExport);
                    if (!resultExportProject)
                    {
                        var errorMessageExportProject = MessageDictionary.GetMessage(16);
                        errorMsg = errorMessageExportProject;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                errorMsg = string.Format(errorParserProject, lchipXXeTypeName);
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns inside the using block, so
                // cleanup of the temporary file, project path and folder is attempted whether or
                // not extraction succeeded.
                DirectoryUtils.DeleteDirectory(tempExport);
                FileUtility.DeleteFile(tempImport);
                FileUtility.DeleteFile(tempProjectPath);
            }
        }

        #region Default Project

        /// <summary>
        /// Any existing configuration is deleted first, so a failed generation leaves no earlier
        /// configuration at that path; generation errors are swallowed. The default uses the fixed
        /// OTP id NY2P010A and an empty voice list.
        /// </summary>
        protected override void WriteDefaultFile(string configFilePath, string toolPath)
        {
            if (File.Exists(configFilePath))
                File.Delete(configFilePath);

            var outputPath = configFilePath;
            var otpId = "NY2P010A";
            try
            {
                var initVoiceSections = new List<VoiceSectionInformation>();
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    domain.Load();
                    domain.GenerateDefaultProject(outputPath, otpId, initVoiceSections);
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
            }
        }

        #endregion

        #region 轉檔項目

        /// <summary>
        /// Dispatches on isDefault, and only the merge branch uses decryptFilePath. Exceptions are
        /// rethrown so that Export reports the failure.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig projectConfig, string decryptFilePath, string exportFilePath, string toolPath, bool isDefault)
        {
            try
            {
                var project = projectConfig;

                if (isDefault)
                {
                    return ExportDefaultProject(project, exportFilePath, toolPath);
                }
                else
                {
                    return ExportMergeProject(project, decryptFilePath, exportFilePath, toolPath);
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Writes a new project at exportProjectPath from the configured OTP id and audio list
        /// only; no files are copied, so ResourcePath comes back as an empty list.
        /// </summary>
        private ExportProjectResult ExportDefaultProject(ProjectConfig projectConfig, string exportProjectPath, string toolPath)
        {
            var project = projectConfig;
            var exportResourcePaths = new List<string>();
            try
            {
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    var otpId = EnumUtils.GetString(project.OtpId);
                    var initVoiceSections = GetVoiceLists(project);

                    domain.Load();
                    domain.GenerateDefaultProject(exportProjectPath, otpId, initVoiceSections);
                    return new ExportProjectResult { IsExport = true, ResourcePath = exportResourcePaths };
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Resources are copied before the merge runs. If the merge throws, the copied files remain
        /// in the destination folder while the caller sees IsExport = false.
        /// </summary>
        private ExportProjectResult ExportMergeProject(ProjectConfig projectConfig, string projectPath, string exportProjectPath, string toolPath)
        {
            var project = projectConfig;
            var exportResourcePaths = new List<string>();
            try
            {
                var sourcePath = ProjectDirectory;
                // Resources go into the folder that holds the exported project file, e.g.
                // out/a.prj puts them in out.
                var destPath = IO.Path.GetDirectoryName(exportProjectPath);
                var exportResourcePath = ExportSourceFile(destPath, sourcePath);
                exportResourcePaths.AddRange(exportResourcePath);

                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    var otpId = EnumUtils.GetString(project.OtpId);
                    var initVoiceSections = GetVoiceLists(project);
                    domain.Load();
                    // projectPath is the decrypted configuration from Export; the OTP id and voice
                    // list from projectConfig are merged into it and written to exportProjectPath.
                    domain.GenerateMergeProject(projectPath, exportProjectPath, otpId, initVoiceSections);
                    return new ExportProjectResult { IsExport = true, ResourcePath = exportResourcePaths };
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Copies only the top-level files of projectDirectory, without subfolders, overwriting
        /// same-named files, and returns the destination paths actually written. A file that fails
        /// to copy is skipped. If the folder itself cannot be listed, the list gathered so far,
        /// which is empty, is returned.
        /// </summary>
        private List<string> ExportSourceFile(string exportDirectory, string projectDirectory)
        {
            var exportResourcePath = new List<string>();
            try
            {
                var directory = new DirectoryInfo(projectDirectory);
                var desDir = exportDirectory;
                foreach (var file in directory.GetFiles())
                {
                    try
                    {
                        var fileName = IO.Path.GetFileName(file.FullName);
                        var destPath = IO.Path.Combine(desDir, fileName);
                        file.CopyTo(destPath, true);
                        exportResourcePath.Add(destPath);
                    }
                    catch (Exception ex)
                    {
                        var errorMessage = ex.Message;
                    }
                }
                return exportResourcePath;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                return exportResourcePath;
            }
        }

        /// <summary>
        /// Builds one VoiceSectionInformation per audio file, in list order; an empty AudioFiles
        /// gives an empty list.
        /// </summary>
        private List<VoiceSectionInformation> GetVoiceLists(ProjectConfig projectConfig)
        {
            var project = projectConfig;
            var audioFiles = project.AudioFiles;

            var voiceSectionLists = new List<VoiceSectionInformation>();
            for (int i = 0; i < audioFiles.Count; i++)
            {
                var audioFile = audioFiles[i];
                var voiceEncodingFactor = audioFile.VoiceEncodingFactor;
                // The position passed is 1-based, so the first audio file is numbered 1. The path
                // is placed under the system temp folder.
                var temporaryPath = FileUtility.GetOutputAudioFilePath(i + 1, audioFile.FilePath, System.IO.Path.GetTempPath());

                var playSpeedIndex = GetVoiceFilePlaySpeedIndex(audioFile.Quality, project.ToolConfig);
                var voiceSection = new VoiceSectionInformation
                {
                    Factor = voiceEncodingFactor,
                    FilePath = temporaryPath,
                    PlaySpeed = playSpeedIndex
                };
                voiceSectionLists.Add(voiceSection);
            }
            return voiceSectionLists;
        }

        /// <summary>
        /// Returns the configured sample rate for the quality, not a table position, and
        /// GetVoiceLists uses it directly as PlaySpeed. Middle and Low read their own settings, and
        /// every other value, including High, reads HighSampleRate.
        /// </summary>
        public int GetVoiceFilePlaySpeedIndex(QualityTypes qualityType, ToolConfigFile toolConfig)
        {
            var sampleRate = 0;
            switch (qualityType)
            {
                case QualityTypes.Middle:
                    sampleRate = toolConfig.MiddleSampleRate;
                    break;
                case QualityTypes.Low:
                    sampleRate = toolConfig.LowSampleRate;
                    break;
                default:
                    sampleRate = toolConfig.HighSampleRate;
                    break;
            }
            return sampleRate;
        }

        /// <summary>
        /// True only when the Ny2A entry of ProjectFilePath is the literal "default", ignoring
        /// case; whether that file exists is not checked here.
        /// </summary>
        private bool IsDefaultProject(ToolConfigFile toolConfigFile)
        {
            return System.String.Compare(toolConfigFile.ProjectFilePath[NyChipFamily.Ny2A], "default", System.StringComparison.OrdinalIgnoreCase) == 0;
        }

        #endregion

        #region Parser

        /// <summary>
        /// Extracts the project into the configuration file and its resources into resourceDir.
        /// Errors reach the caller; false means the export failed.
        /// </summary>
        private bool LoadProjectProfiler(string filePath, string configFilePath, string resourceDir, string toolPath)
        {
            using (var domain = new DomainApi_MP3Like(toolPath))
            {
                domain.Load();
                return domain.ExportProject(filePath, configFilePath, resourceDir);
            }
        }
        #endregion
    }
}
