/*
 * Forwards Ny4A import, export and parsing to the project object that QCodeDomain supplies for
 * that chip family, passing along the stored ConfigPath. Each call creates, loads and disposes its
 * own domain from ToolDirectory, so calls share nothing beyond the two stored paths. A missing
 * project object or any exception yields false or IsExport = false.
 */
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;

namespace Mp3Like.Project
{
    internal class ProjectNy4A : IImportExportFile
    {
        public string ConfigPath { get; private set; }

        public string ToolDirectory { get; private set; }

        public ProjectNy4A(string configPath, string toolDirectory)
        {
            ConfigPath = configPath;
            ToolDirectory = toolDirectory;
        }

        public ExportProjectResult Export(ProjectConfig config, string filePath)
        {
            try
            {
                var chipType = NyChipFamily.Ny4A;
                var toolPath = ToolDirectory;
                var configPath = ConfigPath;
                // Export sets the path through SetConfigPath on the returned object, while Import
                // and Parser cast it to AbstractImportExportQc and set ConfigPath.
                using (var domain = new Domain.Qcode.QCodeDomain(toolPath))
                {
                    domain.Load();
                    var project = domain.GetImportExportProject(chipType);
                    if (project == null)
                    {
                        return new ExportProjectResult { IsExport = false };
                    }
                    project.SetConfigPath(configPath);
                    return project.Export(config, filePath);
                }
            }
            catch (System.Exception ex)
            {
                var errorMessage = ex.Message;
                return new ExportProjectResult { IsExport = false };
            }

        }

        public bool Import(string filePath)
        {
            try
            {
                var chipType = NyChipFamily.Ny4A;
                var toolPath = ToolDirectory;
                var configPath = ConfigPath;
                using (var domain = new Domain.Qcode.QCodeDomain(toolPath))
                {
                    domain.Load();
                    // If the object is not an AbstractImportExportQc, the cast yields null and
                    // Import returns false.
                    var project = domain.GetImportExportProject(chipType) as Domain.Qcode.Project.AbstractImportExportQc;
                    if (project == null)
                    {
                        return false;
                    }
                    project.ConfigPath = configPath;
                    return project.Import(filePath);
                }
            }
            catch (System.Exception ex)
            {
                var errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// If the project object is missing or an exception occurs, false is returned with errorMsg
        /// still empty, so those failures carry no message.
        /// </summary>
        public bool Parser(string filePath, out string errorMsg)
        {
            errorMsg = string.Empty;
            try
            {
                var chipType = NyChipFamily.Ny4A;
                var toolPath = ToolDirectory;
                var configPath = ConfigPath;
                using (var domain = new Domain.Qcode.QCodeDomain(toolPath))
                {
                    domain.Load();
                    var project = domain.GetImportExportProject(chipType) as Domain.Qcode.Project.AbstractImportExportQc;
                    if (project == null)
                    {
                        return false;
                    }
                    project.ConfigPath = configPath;
                    return project.Parser(filePath, out errorMsg);
                }
            }
            catch (System.Exception ex)
            {
                var errorMessage = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Changes the configuration path used by every later call.
        /// </summary>
        public void SetConfigPath(string path)
        {
            ConfigPath = path;
        }

        /// <summary>
        /// Ny4A has no project directory setting; this always throws NotSupportedException.
        /// </summary>
        public void SetProjectDirectory(string path)
        {
            throw new System.NotSupportedException();
        }
    }
}
