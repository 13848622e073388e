/*
 * Adapts the Ny6A chip family to IImportExportFile by forwarding Export, Import and Parser to the
 * handler that a freshly loaded QCodeDomain returns for NyChipFamily.Ny6A. Each call reads the
 * current paths into locals, hands them to the handler and returns its result, disposing the
 * domain on every exit through a using block. Exceptions are caught and turned into a false
 * result.
 */
using System;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;

namespace Mp3Like.Project
{
  internal class ProjectNy6A : IImportExportFile
  {
                                                                 
    public ProjectNy6A(string configPath, string projectDirectory, string toolDirectory)
    {
      ConfigPath = configPath;
      ProjectDirectory = projectDirectory;
      ToolDirectory = toolDirectory;
    }

    public string ConfigPath { get; private set; }

    public string ProjectDirectory { get; private set; }

    /// <summary>
    /// Constructor-only, so every domain this instance loads uses the same tool directory.
    /// </summary>
    public string ToolDirectory { get; private set; }

    /// <summary>
    /// Unlike the Ny5A adapter, Export here requires an ImportExportNy6A; null or any other handler
    /// type yields IsExport false.
    /// </summary>
    public ExportProjectResult Export(ProjectConfig config, string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny6A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    // The as cast yields null for a missing handler or a different type, so one
                    // null check covers both.
                    var project = importExportFile as ImportExportNy6A;
                    if (project == null)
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
        var error = e.Message;
        return new ExportProjectResult {IsExport = false};
      }
    }

    /// <summary>
    /// Same type requirement as Export, with configuration written to ImportExportNy6A properties
    /// before delegating.
    /// </summary>
    public bool Import(string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny6A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();

                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    if (!(importExportFile is ImportExportNy6A project))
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
    /// errorMsg is emptied first so it is assigned on every return path, including the catch.
    /// </summary>
    public bool Parser(string filePath, out string errorMsg)
    {
      errorMsg = string.Empty;
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.Ny6A;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);

                    // Parser is the one method here that accepts any non-null handler, configuring
                    // it through the interface setters instead of ImportExportNy6A properties.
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
    /// Affects only later calls; each method copies ConfigPath into a local when it starts.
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
