/*
 * Handles import, export and validation of Ny3B project files through DomainApi_MP3Like; the
 * configuration is stored encrypted at ConfigPath and there is no separate resource folder. Export
 * rebuilds the stored configuration whenever the Ny3B project file setting is "default", missing
 * or empty. It also turns each audio file's sample-rate setting into the nearest entry of a fixed
 * play-speed table. The class reads configuration XML to count Step elements per sentence and to
 * identify the chip series. Public operations catch errors and report false, null or IsExport =
 * false, except GetXmlProjectSeries, which rethrows.
 */
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.QSpeech.Domain;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IO = System.IO;

namespace Mp3Like.Project
{
    internal sealed class ProjectNy3B : AbstractProjectQSpeech
    {
        /// <summary>
        /// Supported play speeds, strictly descending from 24000 to 3800 across 28 entries.
        /// GetVoiceFilePlaySpeedIndex relies on this order to find the nearest entry, and the value
        /// at that position becomes PlaySpeed.
        /// </summary>
        private readonly int[] _ny3BPlaySpeeds = new int[]
        {
            24000,20000,17100,15000,13300,12000,10900,10000,
            9200,8600,8000,7500,7100,6700,6300,6000,
            5700,5500,5200,5000,4800,4600,4400,4300,
            4100,4000,3900,3800
        };

        /// <summary>
        /// No project directory is kept; SetProjectDirectory throws for this family.
        /// </summary>
        public ProjectNy3B(string configPath, string toolDirectory)
        {
            ConfigPath = configPath;
            ToolDirectory = toolDirectory;
        }

        /// <summary>
        /// When the project counts as default, the stored configuration is regenerated and
        /// encrypted before the decrypt step. ExportFile then takes the default branch, so the
        /// decrypted file is not read.
        /// </summary>
        public override ExportProjectResult Export(ProjectConfig projectConfig, string filePath)
        {
            try
            {
                var config = projectConfig;
                var configPath = ConfigPath;
                var toolPath = ToolDirectory;
                bool isDefault = IsDefaultProject(config.ToolConfig);

                if (isDefault)
                {
                    WriteDefaultFile(configPath, toolPath);
                    FileUtility.EncryptFile(configPath);
                }

                FileUtility.DecryptFile(configPath, out string decryptFilePath);
                ExportProjectResult result = ExportFile(config, decryptFilePath, filePath, toolPath, isDefault);
                return result;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                return new ExportProjectResult { IsExport = false };
            }
        }

        /// <summary>
        /// 解析項目檔
        /// </summary>
        public override bool Parser(string filePath, out string errorMsg)
        {
            var ny3bChipTypeName = EnumUtils.GetString(NyChipFamily.Ny3B);
            var errorParserProject = MessageDictionary.GetMessage(14);
            errorMsg = string.Empty;
            var toolPath = ToolDirectory;
            try
            {
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    domain.Load();
                    var isParser = domain.SupportProject(filePath);
                    if (!isParser)
                    {
                        errorMsg = string.Format(errorParserProject, ny3bChipTypeName);
                    }
                    return isParser;
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                errorMsg = string.Format(errorParserProject, ny3bChipTypeName);
                return false;
            }
        }
        /// <summary>
        /// Same flow as Ny2A without resources: "default" writes the blank configuration and any
        /// other path is extracted into ConfigPath. The result is then encrypted in place, but a
        /// false from extraction returns before encryption.
        /// </summary>
        public override bool Import(string filePath)
        {
            try
            {
                string configPath = ConfigPath, toolPath = ToolDirectory;

                if (String.Compare(filePath, "default", System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    WriteDefaultFile(configPath, toolPath);
                }
                else if (!LoadProjectProfiler(filePath, configPath, toolPath))
                {
                    return false;
                }
                FileUtility.EncryptFile(configPath);

                return true;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                return false;
            }
        }

        #region 取得項目的編碼筆數

        /// <summary>
        /// Returns one Step count per Sentence, left channel first. Returns null when the
        /// configuration is missing, empty or cannot be decrypted and parsed.
        /// </summary>
        public List<int> GetTotalStep()
        {
            // Declared outside the try so finally can see it. It stays empty if decryption never
            // ran, and File.Exists on an empty path is false, so nothing is deleted then.
            string decryptFilePath = string.Empty;
            try
            {
                var configPath = ConfigPath;
                if (!File.Exists(configPath) || IsEmptyFile(configPath))
                {
                    return null;
                }
                FileUtility.DecryptFile(configPath, out decryptFilePath);
                XDocument xmlDoc = XDocument.Load(decryptFilePath);
                var projectSteps = GetImportProjectTotalSteps(xmlDoc);
                return projectSteps;
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                return null;
            }
            finally
            {
                // A failure to delete the decrypted copy is ignored, so it cannot replace the
                // result already being returned.
                try
                {
                    if (File.Exists(decryptFilePath))
                        File.Delete(decryptFilePath);
                }
                catch (Exception ex)
                {
                    var errorMessage = ex.Message;
                }
            }
        }

        #endregion

        #region Default Project (空白項目)

        /// <summary>
        /// Same as the Ny2A version but with OTP id NY3P115B. Errors are swallowed, so Import's
        /// encryption step runs whether or not a file was produced.
        /// </summary>
        protected override void WriteDefaultFile(string configFilePath, string toolPath)
        {
            if (File.Exists(configFilePath))
                File.Delete(configFilePath);

            string outputPath = configFilePath;
            string otpId = "NY3P115B";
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
        /// Dispatches on isDefault, and only the merge branch uses decryptFilePath; neither branch
        /// sets ResourcePath. Exceptions are rethrown to Export.
        /// </summary>
        private ExportProjectResult ExportFile(ProjectConfig projectConfig, string decryptFilePath, string exportFilePath, string toolPath, bool isDefault)
        {
            var exportResourcePaths = new List<string>();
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
        /// Generates a blank project at exportProjectPath from the configured OTP id and the
        /// converted audio list.
        /// </summary>
        private ExportProjectResult ExportDefaultProject(ProjectConfig projectConfig, string exportProjectPath, string toolPath)
        {
            var project = projectConfig;
            try
            {
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    var otpId = EnumUtils.GetString(project.OtpId);
                    var voiceLsits = GetVoiceLists(project);

                    domain.Load();
                    domain.GenerateDefaultProject(exportProjectPath, otpId, voiceLsits);
                    return new ExportProjectResult { IsExport = true };
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// projectPath is the decrypted configuration; the OTP id and voice list are merged into it
        /// and written to exportProjectPath.
        /// </summary>
        private ExportProjectResult ExportMergeProject(ProjectConfig projectConfig, string projectPath, string exportProjectPath, string toolPath)
        {
            var project = projectConfig;
            try
            {
                using (var domain = new DomainApi_MP3Like(toolPath))
                {
                    var otpId = EnumUtils.GetString(project.OtpId);
                    var voiceLsits = GetVoiceLists(project);

                    domain.Load();
                    domain.GenerateMergeProject(projectPath, exportProjectPath, otpId, voiceLsits);
                    return new ExportProjectResult { IsExport = true };
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Like Ny2A, one section per audio file with a 1-based temporary path, but PlaySpeed is
        /// the nearest table speed rather than the raw sample rate.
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
                var temporaryPath = FileUtility.GetOutputAudioFilePath(i + 1, audioFile.FilePath, System.IO.Path.GetTempPath());
                var playSpeed = GetPlaySpeedValue(audioFile.Quality, project.ToolConfig);
                var voiceSection = new VoiceSectionInformation
                {
                    Factor = voiceEncodingFactor,
                    FilePath = temporaryPath,
                    PlaySpeed = playSpeed
                };
                voiceSectionLists.Add(voiceSection);
            }
            return voiceSectionLists;
        }

        /// <summary>
        /// Example: a High quality file with HighSampleRate 16000 maps to index 3, so the play
        /// speed is 15000.
        /// </summary>
        public int GetPlaySpeedValue(QualityTypes qualityTypes, ToolConfigFile toolConfig)
        {
            var sampleRateIndex = GetVoiceFilePlaySpeedIndex(qualityTypes, toolConfig);
            return _ny3BPlaySpeeds[sampleRateIndex];
        }

        #endregion

        #region 讀取XML檔裡的指令數

        /// <summary>
        /// 取得匯入所需的編碼筆數
        /// </summary>
        private List<int> GetImportProjectTotalSteps(XDocument xmlProject)
        {
            // Expects Project/PinGroup/SentencePin. A missing element, or a SentencePin without a
            // name attribute, throws, which GetTotalStep turns into null.
            List<int> projectSteps = new List<int>();

            IEnumerable<XElement> sentencePins = xmlProject.Element("Project").Element("PinGroup").Elements("SentencePin");

            //Left Channel
            foreach (XElement element in sentencePins.Where(element => element.Attribute("name").Value == "OKY1"))
            {
                var sentenceGroups = element.Elements("SentenceGroup");
                foreach (var sentenceGroup in sentenceGroups.Elements("Sentence"))
                {
                    // Each entry is the number of Step children of one Sentence; a Sentence with
                    // no steps adds 0.
                    projectSteps.Add(sentenceGroup.Elements("Step").Count());
                }
            }

            //RightChannel
            foreach (XElement element in sentencePins.Where(element => element.Attribute("name").Value == "OKY2"))
            {
                var sentenceGroups = element.Elements("SentenceGroup");
                foreach (var sentenceGroup in sentenceGroups.Elements("Sentence"))
                {
                    projectSteps.Add(sentenceGroup.Elements("Step").Count());
                }
            }

            return projectSteps;
        }

        /// <summary>
        /// 將ID轉換成V000-V255格式
        /// </summary>
        private string GetVoiceIdAsString(int id)
        {
            // The 000 format pads to at least three digits: 7 gives V007 and 1234 gives V1234.
            return @"V" + id.ToString("000");
        }

        /// <summary>
        /// 取得XML的解析系列
        /// </summary>
        public NY3ChipSeries GetXmlProjectSeries(string filePath)
        {
            // Reads filePath as plain XML, without decrypting. The text attribute of the first
            // Information element named Series is used.
            try
            {
                XDocument xmlProject = XDocument.Load(filePath);
                IEnumerable<XElement> informationCollection = xmlProject.Element("Project").Element("InformationGroup").Elements("Information");
                var seriesCode = string.Empty;
                foreach (XElement element in informationCollection)
                {
                    if (element.Attribute("name").Value == "Series")
                    {
                        seriesCode = element.Attribute("text").Value;
                        break;
                    }
                }
                // NY3CB and NY3DB map to their enum values; any other or absent code yields
                // default(NY3ChipSeries), the enum's zero value.
                switch (seriesCode)
                {
                    case "NY3CB":
                        return NY3ChipSeries.NY3CB;
                    case "NY3DB":
                        return NY3ChipSeries.NY3DB;
                    default:
                        return default(NY3ChipSeries);
                }
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Finds the table position nearest to the configured sample rate. Rates at or below 3800
        /// clamp to the last position, and rates at or above 24000 to position 0.
        /// </summary>
        private int GetVoiceFilePlaySpeedIndex(QualityTypes qualityType, ToolConfigFile toolConfigFile)
        {
            var index = 0;
            var sampleRate = GetSampleRate(qualityType, toolConfigFile);
            if (sampleRate <= _ny3BPlaySpeeds[_ny3BPlaySpeeds.Length - 1])
            {
                index = _ny3BPlaySpeeds.Length - 1;
            }
            else if (sampleRate >= _ny3BPlaySpeeds[0])
            {
                index = 0;
            }
            else
            {
                // The scan runs from the slowest speed upward and stops at the smallest speed that
                // is not below the rate.
                for (int i = _ny3BPlaySpeeds.Length - 1; i > -1; i--)
                {
                    if (sampleRate <= _ny3BPlaySpeeds[i])
                    {
                        index = i;
                        break;
                    }
                }
                // Here the rate lies strictly between the first and last speeds, so the scan stops
                // before the last position and index + 1 is a valid position.
                if (index + 1 <= _ny3BPlaySpeeds.Length)
                {
                    // Moves one step on only if the next lower speed is strictly closer, so a tie
                    // keeps the higher speed. Example: 16000 stops at 17100 (index 2); 1100
                    // exceeds 16000 − 15000 = 1000, so index 3 is returned. 8000 matches index 10
                    // exactly and stays.
                    if (_ny3BPlaySpeeds[index] - sampleRate > sampleRate - _ny3BPlaySpeeds[index + 1])
                    {
                        index = index + 1;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Middle and Low read their own settings; every other quality, including High, reads
        /// HighSampleRate.
        /// </summary>
        private int GetSampleRate(QualityTypes qualityType, ToolConfigFile toolConfigFile)
        {
            int sampleRate;
            switch (qualityType)
            {
                case QualityTypes.Middle:
                    sampleRate = toolConfigFile.MiddleSampleRate;
                    break;
                case QualityTypes.Low:
                    sampleRate = toolConfigFile.LowSampleRate;
                    break;
                default:
                    sampleRate = toolConfigFile.HighSampleRate;
                    break;
            }
            return sampleRate;
        }

        //QSpeech設定工具專用的判斷
        private bool IsDefaultProject(ToolConfigFile toolConfigFile)
        {
            // The project counts as default when this setting is the literal "default" in any
            // case, or when the named file is missing or empty; Export then builds a blank project
            // instead of merging.
            var filePath = toolConfigFile.ProjectFilePath[NyChipFamily.Ny3B];
            if (String.Compare(filePath, "default", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            else if (!File.Exists(filePath) || IsEmptyFile(filePath))
            {
                return true;
            }
            return false;
        }

        #region Parser

        /// <summary>
        /// Extracts the project into configFilePath only, using the export overload without a
        /// resource folder; errors reach Import's catch.
        /// </summary>
        private bool LoadProjectProfiler(string filePath, string configFilePath, string toolPath)
        {
            using (var domain = new DomainApi_MP3Like(toolPath))
            {
                domain.Load();
                return domain.ExportProject(filePath, configFilePath);
            }
        }

        #endregion

        /// <summary>
        /// Ny3B keeps no project directory, so this always throws NotSupportedException.
        /// </summary>
        public override void SetProjectDirectory(string path)
        {
            throw new NotSupportedException();
        }
    }
}
