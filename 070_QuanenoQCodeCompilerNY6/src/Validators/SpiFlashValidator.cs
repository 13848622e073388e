/*
 * Checks the SPI flash file attached to a program, if there is one and the program body supports
 * SPI. Validate reports a missing file and stops there. Otherwise it runs the project checks for a
 * `.spiprj` file and then the binary checks for every existing file. Both checks read the
 * converted result that the service keeps for the SPI file. The project check asks the SPI encoder
 * for warnings and compares the target size with the chip maximum. The binary check tests section
 * sizes against the erase unit under the SpiVerify option.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Core;
using Resx = Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.Action.Service;
using Quaneno.Tools;
using Quaneno.Resource;
using Quaneno.Bin.Html;
using System.Data;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
  internal class SpiFlashValidator : INy6Validator
  {
    private BuildEnvironment context;

    /// <summary>
    /// Taken from the context's ServiceProvider at construction; every service lookup in this class
    /// goes through it.
    /// </summary>
    private readonly IServiceProvider provider;

    public SpiFlashValidator(BuildEnvironment context)
    {
      this.context = context;
      provider = context.ServiceProvider;
    }

    public void Validate(IErrorCollect ec, QCodeProgram prog)
    {
      var spiFile = prog.SpiFile;
      if (spiFile == null)
      {
        return;
      }

      if (!prog.Body.Supports(HardwareFunction.SPI))
      {
        return;
      }
      // The name is resolved through the program context, and error ID0123 reports only the
      // file-name part of the resolved path.
      var filePath = prog.Context.FindUserFile(prog.SpiFile.FileName);
      if (!File.Exists(filePath))
      {
        ec.Add(prog.SpiFile.Location, QCodeErrorId.ID0123, Path.GetFileName(filePath));
        return;
      }

      // The comparison ignores case, so `.SPIPRJ` also selects the project checks.
      if (string.Compare(".spiprj", Path.GetExtension(filePath), StringComparison.OrdinalIgnoreCase) == 0)
      {
        validateSpiProject(ec, spiFile);
      }
      // Runs for project files too, after their own checks.
      validateSpiBin(ec, spiFile);
    }

    private void validateSpiBin(IErrorCollect ec, QCodeSpiFlashFile spiFile)
    {
      var infos = provider.GetService<IConvertedResultService>()[spiFile];
      // A null result means nothing was converted for this file, and the erase-size check below is
      // then skipped as well.
      if (infos != null && infos.NotSupportedFormat)
      {
        ec.Add(spiFile.Location, QCodeErrorId.ID0455, Path.GetFileName(spiFile.FileName));
      }

      var configService = provider.GetService<IProgramConfigService>();
      // The option value is cast to a severity; None turns the erase-size check off.
      MessageSeverity severity = (MessageSeverity)provider.GetService<IOptionService>().GetValue(OptionId.SpiVerify);
      if (infos != null && severity != MessageSeverity.None &&
          configService.IsAnySet(
          ConfigId.SPI_BLOCK_ERASE,
          ConfigId.SPI_SECTOR_ERASE))
      {
        // Sector erase takes precedence: when both erase options are set, the 4K sector size is
        // used.
        bool block = true;
        if (configService.IsAnySet(ConfigId.SPI_SECTOR_ERASE))
        {
          block = false;
        }

        // Runs only when a converted result exists, severity is not None and an erase mode is
        // set.
        foreach (var p in infos.UserDefinedSections)
        {
          // Sections with zero alignment are not checked.
          if (p.Alignment != 0)
          {
            // Example: a 131072-byte section passes block mode (2 × 65536), while a 6000-byte
            // section in sector mode leaves 1904 and is reported.
            int blockSize = block ? 65536 : 4096;
            if (p.Size % blockSize != 0)
            {
              // Warning adds warning ID0016 and Error adds error ID0458, each with the section
              // index, size label and mode label; any other severity adds nothing.
              if (MessageSeverity.Warning.Equals(severity))
              {
                ec.Add(spiFile.Location, QCodeWarningId.ID0016, p.Index, block ? "64K" : "4K", block ? "Block" : "Sector");
              }
              else if (MessageSeverity.Error.Equals(severity))
              {
                ec.Add(spiFile.Location, QCodeErrorId.ID0458, p.Index, block ? "64K" : "4K", block ? "Block" : "Sector");
              }
            }
          }
        }
      }

    }

    private void validateSpiProject(IErrorCollect ec, QCodeSpiFlashFile spiFile)
    {
      var info = provider.GetService<IConvertedResultService>()[spiFile];
      // The project checks need a successful conversion.
      if (info == null || !info.Success)
      {
        return;
      }

      var spiService = provider.GetService<ISpiEncoder>();
      // The encoder must exist and list Validate among its functions, otherwise error ID0590 is
      // added; each warning string it returns becomes its own ID0010 warning.
      if (spiService != null && spiService.GetSupportFunction().Contains(ToolFunction.Validate))
      {
        var fileName = info.TargetFileName;
        foreach (var p in spiService.ExamineBinFileWarning(fileName))
        {
          ec.Add(spiFile.Location, QCodeWarningId.ID0010, p);
        }
      }
      else
      {
        ec.Add(spiFile.Location, QCodeErrorId.ID0590);
      }

      if (info != null)
      {
        // Reuses ID0455, the same id the binary check gives an unsupported format.
        if (info.ChipSeries != ChipSeries.SPI_NY6)
        {
          ec.Add(spiFile.Location, QCodeErrorId.ID0455, Path.GetFileName(spiFile.FileName));
        }

        if (info != null &&
            info.ContainsVIO &&
            info.ActionSentenceContainsMultipleSteps)
        {
          ec.Add(spiFile.Location, QCodeErrorId.ID0451);
        }
        // FileInfo.Length throws if the target file does not exist.
        var fileInfo = new FileInfo(info.TargetFileName);
        var len = fileInfo.Length;
        var spiBinSize = info.MaxSpiFlashSize;
        // A maximum of zero turns the size check off; with a maximum of 1048576, a 1048577-byte
        // file adds ID0371.
        if (spiBinSize != 0 && len > spiBinSize)
        {
          ec.Add(spiFile.Location, QCodeErrorId.ID0371);
        }
      }
    }
  }
}
