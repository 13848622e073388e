/*
 * Adapts the Ny5A chip family to IImportExportFile: Export, Import and Parser each load a fresh
 * QCodeDomain from ToolDirectory, fetch the Ny5A handler, pass it this instance's config path and
 * project directory, and return the handler's own result. The domain is disposed by a using block
 * on every exit, and any exception is swallowed into a false result (IsExport false for Export).
 * The path setters only change state read at the start of later calls.
 */
using System;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;

namespace Mp3Like.Project
{
  internal class ProjectNy5A : IImportExportFile
  {
                                             
    public ProjectNy5A(string configPath, string projectDirectory, string toolDirectory)
    {
      ConfigPath = configPath;
      ProjectDirectory = projectDirectory;
      ToolDirectory = toolDirectory;
    }

    public string ConfigPath { get; private set; }

    public string ProjectDirectory { get; private set; }

    /// <summary>
    /// Assigned only in the constructor, so it stays fixed for the instance's lifetime.
    /// </summary>
    public string ToolDirectory { get; private set; }

    /// <summary>
    /// Accepts any non-null handler, configuring it through the IImportExportFile setters; a null
    /// handler gives IsExport false.
    /// </summary>
    public ExportProjectResult Export(ProjectConfig config, string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny5A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    var project = importExportFile;
                    if (project == null)
                    {
                        return new ExportProjectResult {IsExport = false};
                    }
                    project.SetConfigPath(configPath);
                    project.SetProjectDirectory(projectDirectory);
                    return importExportFile.Export(config, filePath);
                }
            }
      catch (Exception e)
      {
        var error = e.Message;
        // The exception is discarded, so a caller sees only IsExport false with no error detail.
        return new ExportProjectResult {IsExport = false};
      }
    }

    /// <summary>
    /// Unlike Export, requires the handler to be an ImportExportNy5A, whose ConfigPath and
    /// ProjectDirectory are set directly; any other type or null returns false.
    /// </summary>
    public bool Import(string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny5A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();

                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    if (!(importExportFile is ImportExportNy5A project))
                    {
                        return false;
                    }

                    project.ConfigPath = configPath;
                    project.ProjectDirectory = projectDirectory;
                    return importExportFile.Import(filePath);
                }
            }
      catch (Exception e)
      {
        var error = e.Message;
        return false;
      }
    }

    /// <summary>
    /// Shares Import's type check; errorMsg is emptied first so it is assigned even on the catch
    /// path, and it stays empty unless the handler's Parser writes to it.
    /// </summary>
    public bool Parser(string filePath, out string errorMsg)
    {
      errorMsg = string.Empty;
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny5A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    if (!(importExportFile is ImportExportNy5A project))
                    {
                        return false;
                    }
                    project.ConfigPath = configPath;
                    project.ProjectDirectory = projectDirectory;
                    return importExportFile.Parser(filePath, out errorMsg);
                }
            }
      catch (Exception e)
      {
        var error = e.Message;
        return false;
      }
    }

    public void SetConfigPath(string path)
    {
      ConfigPath = path;
    }

    public void SetProjectDirectory(string path)
    {
      ProjectDirectory = path;
    }
  }
}
