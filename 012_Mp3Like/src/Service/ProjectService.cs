/*
 * Routes project import, export and parsing to a per-chip-family import/export object, and
 * estimates progress steps and Program ROM size from a project configuration. GetImportExportFile
 * is the one factory: it resolves config, project and tool paths, then builds the object for the
 * family. Import, export, parsing and the non-default Ny3B step count all go through it and get a
 * fresh instance each time. ExportProject and GetProgramRomSize first turn config.OtpId into a
 * family through a new ChipService. Families without a case get null from the factory and from
 * GetProjectOption, a zero ROM estimate, or false from ParserProjectFile.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Mp3Like.Project;
using Mp3Like.Utils;
using System.Windows;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.Tools;

namespace Mp3Like.Service
{
    class ProjectService
    {
        #region private
        private ChipService ChipService { get; set; } = new ChipService();
        #endregion
        #region constructor
        public ProjectService() { }
        #endregion

        #region public method
        /// <summary>
        /// 导入project
        /// </summary>
        public bool ImportProject(NyChipFamily chip, string filePath)
        {
            // The family goes straight to the factory. A family without a case there yields null,
            // and calling Import on null throws NullReferenceException.
            return GetImportExportFile(chip).Import(filePath);
        }
        /// <summary>
        /// 導出專案
        /// </summary>
        public bool ExportProject(ProjectConfig config, string filePath,out List<string> sourceFile)
        {
            // The chip family is resolved from config.OtpId rather than passed in.
            var chipService = new ChipService();
            var family = chipService.GetNyChipFamily(config.OtpId);
            var importExport = GetImportExportFile(family);

            // sourceFile starts empty and receives only this export's ResourcePath entries.
            sourceFile = new List<string>();
            var result = importExport.Export(config, filePath);
            sourceFile.AddRange(result.ResourcePath);

            // Success is the export result's IsExport flag; sourceFile has already been filled
            // even when that flag is false.
            return result.IsExport;
        }

        /// <summary>
        /// 獲取工具選項
        /// </summary>
        public Quaneno.Mp3Like.Core.Project.ProjectOtpion.IProjectOption GetProjectOption(NyChipFamily chipFamily)
        {
            // Returns a new option object on each call. Ny2A, Ny3B and any other family without a
            // case get null, which callers have to handle.
            switch (chipFamily)
            {
                case NyChipFamily.Ny4A: return new Ny4AProjectOption();
                case NyChipFamily.Ny5A: return new Ny5AProjectOption();
                case NyChipFamily.IxbeZo: return new IxbeZoProjectOption();
                case NyChipFamily.Ny6A: return new Ny6AProjectOption();
                case NyChipFamily.Ny7A: return new Ny7AProjectOption();
                case NyChipFamily.Nx1A: return new Nx1AProjectOption();
                case NyChipFamily.Nx1EF: return new Nx1EFProjectOption();
                default: return null;
            }
        }

        /// <summary>获取Project总步数</summary>
        public List<int> GetNy3TotalStep(ProjectConfig projectConfig)
        {
            List<int> steps;
            var config = projectConfig;
            // A Ny3B project path of "default", compared ignoring case, selects the built-in step
            // list. Any other path asks the Ny3B project object for its steps.
            if (string.Compare(config.ToolConfig.ProjectFilePath[NyChipFamily.Ny3B], "default", StringComparison.OrdinalIgnoreCase) == 0)
            {
                steps = Ny3BDefaultSteps(config);
            }
            else
            {
                // If the cast gives null or GetTotalStep returns null, the ?? falls back to the
                // built-in list, so this method never returns null.
                steps = (GetImportExportFile(NyChipFamily.Ny3B) as ProjectNy3B)?.GetTotalStep()
                                     ?? Ny3BDefaultSteps(config);
            }
            return steps;
        }

        /// <summary>根据输入的工程配置判断默认的工程文件进度条步数。</summary>
        private List<int> Ny3BDefaultSteps(ProjectConfig projectConfig)
        {
            List<int> steps = new List<int>();
            var config = projectConfig;
            int count = config.AudioFiles.Count;
            // Both branches start with one step per audio file and end with a single step of 2 ×
            // count.
            if (ChipUtils.IsNy3PE(config.OtpId))
            {
                for (int i = 0; i < count; i++)
                {
                    steps.Add(1);
                }
                // The Ny3 E models get one step per audio file plus a final step of 2 × count.
                // For 3 files this is [1,1,1,6].
                steps.Add(2 * count);
            }
            else
            {
                // The other chips get two single-step passes per file before the final step, so 3
                // files give [1,1,1,1,1,1,6]. An empty AudioFiles list gives [0] in either branch.
                for (int i = 0; i < count; i++)
                {
                    steps.Add(1);
                }
                for (int i = 0; i < count; i++)
                {
                    steps.Add(1);
                }
                steps.Add(2 * count);
            }

            return steps;
        }

        /// <summary>获取NY7A及以下芯片Program ROM 可写容量推测值</summary>
        public long GetProgramRomSize(ProjectConfig config)
        {
            ProjectConfig data = config;
            long size;

            // The estimate is 23 per audio file plus a per-family base, and a project path of
            // "Default" (any case) uses the smaller base. For Ny5A with 10 files, that is 230 +
            // 5970 = 6200 with the default path, or 230 + 6000 = 6230 otherwise.
            size = data.AudioFiles.Count * 23;
            var chipService = new ChipService();
            switch (chipService.GetNyChipFamily(config.OtpId))
            {
                case NyChipFamily.Ny4A:
                    size += string.Compare(data.ToolConfig.ProjectFilePath[NyChipFamily.Ny4A], "Default", StringComparison.OrdinalIgnoreCase) == 0 ? 3751 : 3800;
                    break;
                case NyChipFamily.Ny5A:
                    size += string.Compare(data.ToolConfig.ProjectFilePath[NyChipFamily.Ny5A], "Default", StringComparison.OrdinalIgnoreCase) == 0 ? 5970 : 6000;
                    break;
                case NyChipFamily.IxbeZo:
                    size += string.Compare(data.ToolConfig.ProjectFilePath[NyChipFamily.IxbeZo], "Default", StringComparison.OrdinalIgnoreCase) == 0 ? 7958 : 8000;
                    break;
                case NyChipFamily.Ny6A:
                    size += string.Compare(data.ToolConfig.ProjectFilePath[NyChipFamily.Ny6A], "Default", StringComparison.OrdinalIgnoreCase) == 0 ? 8187 : 8200;
                    break;
                case NyChipFamily.Ny7A:
                    size += string.Compare(data.ToolConfig.ProjectFilePath[NyChipFamily.Ny7A], "Default", StringComparison.OrdinalIgnoreCase) == 0 ? 6978 : 7000;
                    break;
                // Any other family, including Ny2A, Ny3B, Nx1A and Nx1EF, drops the per-file part
                // and returns 0.
                default:
                    size = 0;
                    break;
            }

            return size;
        }

        /// <summary>
        /// 獲取NY芯片對應的導入導出工具
        /// </summary>
        public IImportExportFile GetImportExportFile(NyChipFamily chip)
        {
            IImportExportFile importExportFile = null;

            // Every path and tool location is resolved before the switch, whatever the family,
            // though each constructor uses only some of them.
            var configPath = PathInfoUtils.GetConfigPath(chip);
            var projectPath = PathInfoUtils.GetProjectDirectory(chip);
            var ny4afile2bin = PathInfoUtils.GetToolPath(ToolId.Ny4AFile2Bin);
            var ny3bfile2bin = PathInfoUtils.GetToolPath(ToolId.NY3BFile2Bin);
            var ny2afile2bin = PathInfoUtils.GetToolPath(ToolId.NY2AFile2Bin);
            var nx1bin2eof = PathInfoUtils.GetToolPath(ToolId.NX1Bin2Eof);

            switch (chip)
            {
                case NyChipFamily.Ny2A:
                    importExportFile = new ProjectNy2A(configPath, projectPath, ny2afile2bin);
                    break;
                // Ny3B and Ny4A are built without the project directory.
                case NyChipFamily.Ny3B:
                    importExportFile = new ProjectNy3B(configPath, ny3bfile2bin);
                    break;
                case NyChipFamily.Ny4A:
                    importExportFile = new ProjectNy4A(configPath, ny4afile2bin);
                    break;
                case NyChipFamily.Ny5A:
                    // Ny5A, IxbeZo, Ny6A and Ny7A reuse the Ny4A file2bin tool. The two Nx1
                    // families below also take the NX1 bin2eof tool as a fourth argument.
                    importExportFile = new ProjectNy5A(configPath, projectPath, ny4afile2bin);
                    break;
                case NyChipFamily.IxbeZo:
                    importExportFile = new ProjectIxbeZo(configPath, projectPath, ny4afile2bin);
                    break;
                case NyChipFamily.Ny6A:
                    importExportFile = new ProjectNy6A(configPath, projectPath, ny4afile2bin);
                    break;
                case NyChipFamily.Ny7A:
                    importExportFile = new ProjectNy7A(configPath, projectPath, ny4afile2bin);
                    break;
                case NyChipFamily.Nx1A:
                    importExportFile = new ProjectNx1A(configPath, projectPath, ny4afile2bin, nx1bin2eof);
                    break;
                case NyChipFamily.Nx1EF:
                    importExportFile = new ProjectNx1EF(configPath, projectPath, ny4afile2bin, nx1bin2eof);
                    break;
                // Unhandled families leave the result null.
                default:
                    break;
            }

            return importExportFile;
        }

        /// <summary>
        /// Dispatches to one helper per family. An unhandled family returns false with errMessage
        /// set to string.Empty rather than null.
        /// </summary>
        public bool ParserProjectFile(NyChipFamily chip, string filePath, out string errMessage)
        {
            switch (chip)
            {
                case NyChipFamily.Ny2A: return ParserNy2AProjectFile(filePath, out errMessage);
                case NyChipFamily.Ny3B: return ParserNy3BProjectFile(filePath, out errMessage);
                case NyChipFamily.Ny4A: return ParserNy4AProjectFile(filePath, out errMessage);
                case NyChipFamily.Ny5A: return ParserNy5AProjectFile(filePath, out errMessage);
                case NyChipFamily.IxbeZo: return ParserIxbeZoProjectFile(filePath, out errMessage);
                case NyChipFamily.Ny6A: return ParserNy6AProjectFile(filePath, out errMessage);
                case NyChipFamily.Ny7A: return ParserNy7AProjectFile(filePath, out errMessage);
                case NyChipFamily.Nx1A: return ParserNx1AProjectFile(filePath, out errMessage);
                case NyChipFamily.Nx1EF: return ParserNx1EFProjectFile(filePath, out errMessage);
                default: errMessage = string.Empty; return false;
            }
        }
        #endregion

        /// <summary>
        /// Each helper builds a fresh instance through GetImportExportFile and casts it to its
        /// concrete class to call Parser. The cast matches only because the factory builds that
        /// class for this family. If the factory's type for a family changed, project here would be
        /// null and the Parser call would throw.
        /// </summary>
        private bool ParserNy2AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny2A) as ProjectNy2A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNy3BProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny3B) as ProjectNy3B;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNy4AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny4A) as ProjectNy4A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNy5AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny5A) as ProjectNy5A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserIxbeZoProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.IxbeZo) as ProjectIxbeZo;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNy6AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny6A) as ProjectNy6A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNy7AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Ny7A) as ProjectNy7A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNx1AProjectFile(string filePath, out string errorMsg)
        {
            var project = GetImportExportFile(NyChipFamily.Nx1A) as ProjectNx1A;
            return project.Parser(filePath, out errorMsg);
        }

        private bool ParserNx1EFProjectFile(string filePath, out string errorMsg)
        {
            // As with every parser helper, the instance is dropped after the call, so no parse
            // state carries over to a later import or export.
            var project = GetImportExportFile(NyChipFamily.Nx1EF) as ProjectNx1EF;
            return project.Parser(filePath, out errorMsg);
        }
    }
}
