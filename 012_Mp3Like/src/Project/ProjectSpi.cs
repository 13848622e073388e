/*
 * Handles SPI flash projects through DomainApi_MP3Like rather than QCodeDomain. Export builds one
 * VoiceSectionInformation per audio file, then either generates a default project or runs
 * ExportProject on an existing one and merges the audio into it. Import runs ExportProject into
 * ProjectDirectory, and Parser asks the domain whether a file is a supported project. Export logs
 * and rethrows exceptions, while Import and Parser turn them into false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Mp3Like.Service;
using Quaneno.SpiEncoder.Domain;

namespace Mp3Like.Project
{
  internal class ProjectSpi : IImportExportFile
  {
    public ProjectSpi(string projectDirectory, string toolPath)
    {
      ToolDirectory = toolPath;
      ProjectDirectory = projectDirectory;
    }

    public string ToolDirectory { get; private set; }

    public string ProjectDirectory { get; private set; }

    public ExportProjectResult Export(ProjectConfig config, string filePath)
    {
      var exportList = new List<string>();
      try
      {
        // A config whose Option is not an ISpiProjectOption cannot supply SpiProjectPath or
        // SpiFlashSize, so export stops with IsExport false.
        if (!(config.Option is ISpiProjectOption))
        {
          return new ExportProjectResult {IsExport = false};
        }
        // filePath names an existing project to merge into; when it is null or empty a default
        // project is generated instead.
        var proFullName = filePath;
        var option = config.Option as ISpiProjectOption;
        var exportFileName = option.SpiProjectPath;
        var list = new List<VoiceSectionInformation>();
        var i = 1;
        var service = new ChipService();
        var nyChipFamily = service.GetNyChipFamily(config.OtpId);
        var chipFamily = service.ConvertChipFamily(nyChipFamily);

        // Output directory with a trailing separator: for an export path C:\out\a.spiprj this is
        // C:\out\, and both the audio paths and the project copy go there.
        var cpath = $"{Path.GetDirectoryName(exportFileName)}{Path.DirectorySeparatorChar}";
        foreach (var audioFile in config.AudioFiles)
        {
          var path = FileUtility.GetOutputAudioFilePath(i, audioFile.FilePath, cpath);
          var section = new VoiceSectionInformation
          {
            Bandwidth = audioFile.VoiceEncodingBandwidth,
            Factor = audioFile.VoiceEncodingFactor,
            FilePath = path
          };
          list.Add(section);
          ++i;
        }

        using (var domain = new DomainApi_MP3Like(ToolDirectory))
        {
          var error = domain.Load();
          if (error != LoadErrorCode.Success)
          {
            return new ExportProjectResult {IsExport = false};
          }

          // Example: a family other than Nx1EF whose HighClockFrequency casts to 24 uses 24, while
          // Nx1EF uses 32 when ChipUtils.IsNx11FS is true for the OtpId and 48 otherwise.
          var clockValue = (int) config.ToolConfig.HighClockFrequency;
          if (nyChipFamily == NyChipFamily.Nx1EF)
          {
            clockValue = ChipUtils.IsNx11FS(config.OtpId) ? 32 : 48;
          }
          if (string.IsNullOrEmpty(proFullName))
          {
            var clock = Convert.ToByte(clockValue);
            if (!domain
                  .GenerateDefaultProject(exportFileName, chipFamily, option.SpiFlashSize, clock, list, false).Success)
            {
              return new ExportProjectResult {IsExport = false};
            }
          }
          else
          {
            // ExportProject is run on the existing project with cpath as target, and the merge
            // then reads spiprj, the same file name under cpath.
            if (!domain.ExportProject(proFullName, cpath))
            {
              return new ExportProjectResult {IsExport = false};
            }

            var spiprj = Path.Combine(cpath, Path.GetFileName(proFullName));
            var clock = Convert.ToByte(clockValue);

            var result = domain.GenerateMergeProject(spiprj, exportFileName, chipFamily, option.SpiFlashSize, clock,
              list);
            // Success here means GenerateMergeProject returned false and the export file exists
            // afterwards.
            result = !result;
            if (result && !File.Exists(exportFileName))
            {
              result = false;
            }

            // The copy under cpath is deleted on failure, or whenever its path differs from the
            // export path ignoring case; if both name the same file, it is the output and is kept.
            if (!result || spiprj.ToLower() != exportFileName.ToLower())
            {
              FileUtility.DeleteFile(spiprj);
            }

            if (!result)
            {
              return new ExportProjectResult {IsExport = false};
            }
          }
        }

        exportList.Add(exportFileName);
        return new ExportProjectResult {IsExport = true, ResourcePath = exportList};
      }
      catch (Exception e)
      {
        // Unlike Import and Parser, Export writes the exception to the console and rethrows it to
        // the caller.
        Console.WriteLine(e);
        throw;
      }
    }

    /// <summary>
    /// This checks that the file exists, that the domain loads and that the ExportProject
    /// extraction succeeds.
    /// </summary>
    public bool Import(string filePath)
    {
      try
      {
        var spiprjPath = filePath;
        var toolPath = ToolDirectory;
        var projectPath = ProjectDirectory;
        if (!File.Exists(spiprjPath))
        {
          return false;
        }

        using (var domain = new DomainApi_MP3Like(toolPath))
        {
          var error = domain.Load();
          if (error != LoadErrorCode.Success)
          {
            return false;
          }

          // The target is ProjectDirectory as read at the start of the call.
          if (!domain.ExportProject(spiprjPath, projectPath))
          {
            return false;
          }
        }

        return true;
      }
      catch (Exception e)
      {
        var error = e.Message;
        return false;
      }
    }

    public bool Parser(string filePath, out string errorMsg)
    {
      return Parser(filePath, false, out errorMsg);
    }

    public bool Parser(string filePath, bool isCommonOtpCode, out string errorMsg)
    {
      errorMsg = string.Empty;
      var proFullName = filePath;
      try
      {
        if (!File.Exists(proFullName))
        {
          var message = MessageDictionary.GetMessage(15);
          errorMsg = string.Format(message, "Spiprj");
          return false;
        }

        var errorFile = string.Empty;
        using (var domain = new DomainApi_MP3Like(ToolDirectory))
        {
          var error = domain.Load();
          // A failed load returns false with errorMsg still empty, unlike the other failures,
          // which set a message.
          if (error != LoadErrorCode.Success)
          {
            return false;
          }

          // A supported project returns true at once; otherwise the file name is kept for the
          // message built after the domain is disposed.
          if (domain.IsSupportProject(proFullName, false))
          {
            return true;
          }

          errorFile = Path.GetFileName(proFullName);
        }

        if (!string.IsNullOrEmpty(errorFile))
        {
          var message = MessageDictionary.GetMessage(8);
          errorMsg = string.Format(message, errorFile);
          return false;
        }

        return true;
      }
      catch (Exception e)
      {
        var error = e.Message;
        var message = MessageDictionary.GetMessage(8);
        errorMsg = string.Format(message, Path.GetFileName(proFullName));
        return false;
      }
    }

    public void SetConfigPath(string path)
    {
    }

    public void SetProjectDirectory(string path)
    {
      ProjectDirectory = path;
    }
  }
}
