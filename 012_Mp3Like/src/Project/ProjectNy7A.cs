/*
 * Bridges the Ny7A chip family to IImportExportFile. Every operation opens and loads its own
 * QCodeDomain on ToolDirectory inside a using block, asks it for the Ny7A handler, gives that
 * handler the current ConfigPath and ProjectDirectory, and returns whatever the handler returns.
 * Any exception, from loading or from the handler, is caught and reported only as a false result.
 */
using System;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;

namespace Mp3Like.Project
{
  internal class ProjectNy7A : IImportExportFile
  {
                                                                 
    public ProjectNy7A(string configPath, string projectDirectory, string toolDirectory)
    {
      ConfigPath = configPath;
      ProjectDirectory = projectDirectory;
      ToolDirectory = toolDirectory;
    }

    public string ConfigPath { get; private set; }

    public string ProjectDirectory { get; private set; }

    public string ToolDirectory { get; private set; }

    /// <summary>
    /// Requires an ImportExportNy7A handler; null or another type returns IsExport false without
    /// calling Export.
    /// </summary>
    public ExportProjectResult Export(ProjectConfig config, string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny7A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    // The type pattern both rejects null and binds project, whose ConfigPath and
                    // ProjectDirectory are set before the call.
                    if (!(importExportFile is ImportExportNy7A project))
                    {
                        return new ExportProjectResult {IsExport = false};
                    }

                    project.ConfigPath = configPath;
                    project.ProjectDirectory = projectDirectory;

                    return importExportFile.Export(config, filePath);
                }
            }
      catch (Exception e)
      {
        // The message is dropped, so failure details do not reach the caller.
        var error = e.Message;
        return new ExportProjectResult {IsExport = false};
      }
    }

    /// <summary>
    /// Applies the same ImportExportNy7A requirement as Export, so both methods fail the same way
    /// when the domain lacks that handler.
    /// </summary>
    public bool Import(string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny7A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();

                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    if (!(importExportFile is ImportExportNy7A project))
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

    public bool Parser(string filePath, out string errorMsg)
    {
      // Cleared up front because an out parameter must be set on every path; it remains empty
      // unless the handler's Parser fills it.
      errorMsg = string.Empty;
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny7A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);

                    // Here any non-null handler is accepted, configured through the
                    // IImportExportFile setters rather than ImportExportNy7A properties.
                    var project = importExportFile;
                    if (project == null)
                    {
                        return false;
                    }
                    project.SetConfigPath(configPath);
                    project.SetProjectDirectory(projectDirectory);
                    return importExportFile.Parser(filePath, out errorMsg);
                }
            }
      catch (Exception e)
      {
        var error = e.Message;
        return false;
      }
    }

    /// <summary>
    /// Takes effect on the next Export, Import or Parser call, which reads the property at its
    /// start.
    /// </summary>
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
