/*
 * Implements IImportExportFile for the IxbeZo chip family by forwarding Export, Import and Parser
 * to the handler that QCodeDomain.GetImportExportProject returns. Each method copies the three
 * path properties into locals, loads the domain inside a using block so it is disposed on every
 * return path, writes the config path and project directory into the handler, then calls the
 * same-named method on it. Export configures the handler through the IImportExportFile setters,
 * while Import and Parser set properties on ImportExportIxbeZo.
 */
using System;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Mp3Like.Domain.Qcode;
using Mp3Like.Domain.Qcode.Project;


namespace Mp3Like.Project
{
  /// <summary>
  /// Adapter for the IxbeZo chip family. Each call loads a fresh QCodeDomain from ToolDirectory,
  /// hands it this instance's paths and delegates, so path changes take effect on the next call.
  /// </summary>
  internal class ProjectIxbeZo : IImportExportFile
  {
                                                
    public ProjectIxbeZo(string configPath, string projectDirectory, string toolDirectory)
    {
      ConfigPath = configPath;
      ProjectDirectory = projectDirectory;
      ToolDirectory = toolDirectory;
    }

    public string ConfigPath { get; private set; }

    public string ProjectDirectory { get; private set; }

    /// <summary>
    /// Set only by the constructor, so every QCodeDomain this instance creates loads from the same
    /// tool directory.
    /// </summary>
    public string ToolDirectory { get; private set; }

    /// <summary>
    /// Returns IsExport false when the domain has no IxbeZo handler or any exception is thrown;
    /// exceptions never reach the caller.
    /// </summary>
    public ExportProjectResult Export(ProjectConfig config, string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.IxbeZo;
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
                    // Any non-null handler is accepted here because configuration goes through the
                    // interface setters, not a concrete type.
                    project.SetConfigPath(configPath);
                    project.SetProjectDirectory(projectDirectory);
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
    /// Unlike Export, this requires the handler to be an ImportExportIxbeZo; any other type or
    /// null returns false.
    /// </summary>
    public bool Import(string filePath)
    {
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.IxbeZo;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();

                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    if (!(importExportFile is ImportExportIxbeZo project))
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
      // The out parameter is cleared first so it is assigned on every return path, including the
      // catch; it stays empty unless the handler's Parser writes it, so false with an empty
      // message means the handler was missing or an exception came before the handler wrote it.
      errorMsg = string.Empty;
      try
      {
        const NyChipFamily nyChipFamily = NyChipFamily.IxbeZo;
        var toolPath = ToolDirectory;
        var configPath = ConfigPath;
        var projectDirectory = ProjectDirectory;

                using (var qcodeDomain = new QCodeDomain(toolPath))
                {
                    qcodeDomain.Load();
                    var importExportFile = qcodeDomain.GetImportExportProject(nyChipFamily);
                    // As in Import, a handler of any other type makes Parser return false with an
                    // empty message.
                    if (!(importExportFile is ImportExportIxbeZo project))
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

    /// <summary>
    /// Only affects later calls, since each operation reads ConfigPath when it starts.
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
