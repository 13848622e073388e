/*
 * Builds a source file into a tagged binary image. The code generator runs twice, and the external
 * assembler runs after each pass. After the first assembly, the .rom totals and the .lst listing
 * are checked against the mask ROM size, and the .err file is filtered into build messages. The
 * listing's user RAM start addresses are then stored in the config so the second generation pass
 * can use them. The second output is assembled and checked the same way, then tagged, moved beside
 * the source, and optionally turned into an HTML checklist. Each return from buildBody passes
 * through handleError, handleCancel or the success tail, which report 100 percent and raise
 * BuildCompleted. The finally block either deletes intermediates or renames them into the building
 * directory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Util;
using System.Text;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.Tools;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.Tools.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Resources;
using Quaneno.Resources;
using System.Linq;
using Quaneno.QCode.Compiler.VALRATRA.Processors;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Util;
using Quaneno.Bin;
using Quaneno.Bin.Html;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA
{
  /// <summary>
  /// Deriving from MarshalByRefObject lets callers in another application domain use an instance by
  /// reference. Its fields are overwritten by every Build call, so an instance holds the state of
  /// its latest build.
  /// </summary>
  internal class QCodeBuilder : MarshalByRefObject, ICompiler
  {
    #region Attributes

    /// <summary>
    /// Created from config.Lang at the start of every build. The error, cancel and progress helpers
    /// and generateAsm all read it, so it must be set before any of them run.
    /// </summary>
    private IMessageProvider messageProvider = null;
    /// <summary>
    /// Written by checkNyasmFunction inside generateAsm and read when the assembler parameters are
    /// built. Each assembler run therefore follows the most recent generation pass.
    /// </summary>
    private bool supportCbDefined = false;
    /// <summary>
    /// Static, so one session created on first access is shared by every instance and every later
    /// build in the process. It is used when no session is supplied and the builtin kernel is off.
    /// </summary>
    private static ResourceSession engineerModeSession;
    /// <summary>
    /// Folder given to FolderResourceSlotProvider on each generation pass. It is deleted in cleanup
    /// only when this build created its own resource session.
    /// </summary>
    private string resourcePoolPath;

    #endregion

    #region Interface

    /// <summary>
    /// Each event is raised only when it has subscribers. BuildCompleted fires once per build, from
    /// a handler or from the success tail, and always after progress reaches 100.
    /// </summary>
    public event Action<IBuildingResult> BuildCompleted;
    /// <summary>
    /// Receives a location, severity and text for each assembler error, each forwarded compile
    /// message, and the final message list of a successful build.
    /// </summary>
    public event QCodeMessageEventHandler BuildMessageAdded;
    /// <summary>
    /// Receives only the overall percentage from 0 to 100; child progress is routed into fixed
    /// slices of that range.
    /// </summary>
    public event QCodeBuildProgressEventHandler ProgressChanged;
    /// <summary>
    /// Receives plain log text, such as stage names and the compile-fail line.
    /// </summary>
    public event QCodeBuildLogEventHandler LogMessage;

    /// <summary>
    /// Only the token is taken from cancelSource, so cancelSource must not be null; the work runs
    /// synchronously on the caller's thread.
    /// </summary>
    public IBuildingResult Build(string filename, ICompileConfig config, ICancellationTokenSource cancelSource)
    {
      var cancel = cancelSource.Token;
      var result = buildBody(filename, config, cancel);
      return result;
    }

    private IBuildingResult buildBody(string qcFilename, ICompileConfig cfg, CancellationToken cancel)
    {
      // Captured before the try block so the finally block can tell whether this build assigned
      // config.ResourceSession itself. Only then does it clean up that session and the pool
      // folder.
      var isUserResourceSession = cfg.ResourceSession == null;
      QCodeBuildConfig config = null;   
      // Any other ICompileConfig is wrapped, and later settings such as ResourceSession and
      // NY7UserRamStartAddresses are written to the wrapper.
      if (cfg is QCodeBuildConfig)
      {
        config = (QCodeBuildConfig)cfg;
      }
      else
      { 
        config = new QCodeBuildConfig(cfg);
      }

      this.messageProvider = createMessageProvider(config.Lang);

      // Nyasm must be at least 2.23; the minor number is checked only when the major number is 2.
      if (!ToolInfoManager.TryGetInfo(ToolId.Nyasm, out var nyasmInfo) || nyasmInfo.Version.MajorNumber < 2 || (nyasmInfo.Version.MajorNumber == 2 && nyasmInfo.Version.MinorNumber < 23))
      { 
        // This return comes before the try block, so no cleanup runs; no file has been created yet
        // at this point.
        return handleError(
            this.messageProvider.GetMessage(QCodeErrorId.CANNOT_FIND_NYASM_TOOL),
            new NY7BuildingResult() { Result = CompileResultCode.FatalError }
            );
      }

      reportProgress(0);

      // GarbageMode is set when intermediates are not kept. The flags go into the BuildEnvironment
      // constructor.
      var option = CompileOption.Default;

      if (!config.KeepIntermediateFiles)
      {
        option |= CompileOption.GarbageMode;
      }

      if (config.UseBuiltinKernel)
      {
        option |= CompileOption.UseBuitinKernel;
      }

      // A random base name in the building directory, such as "ab12cd34.asm". Every sibling file
      // read later (.rom, .lst, .err, .bin) is derived from it with Path.ChangeExtension.
      var asmFileName = Path.Combine(config.BuildingDirectory, Path.ChangeExtension(Path.GetRandomFileName(), ".asm"));
      resourcePoolPath = Path.Combine(Path.GetTempPath(), "qc_session");
      if (config.KeepIntermediateFiles)
      {
        resourcePoolPath = Path.Combine(config.BuildingDirectory, "_obj");
      }

      // Collects files reported by each generation pass. They are deleted in the finally block
      // only when intermediates are not kept.
      var garbageList = new List<string>();
      try
      {
        var outputWriterProvider = new FileOutputWriterProvider(asmFileName);
        var inputStreamProvider = new FileInputStreamProvider(qcFilename);
        // The environment writes assembly to asmFileName and reads source from qcFilename. Both
        // generation passes reuse this same environment.
        var envirnoment = new BuildEnvironment(qcFilename, config.BuildingDirectory, option, outputWriterProvider, inputStreamProvider);
        var isUserResourceSessionCodeGen = config.ResourceSession == null;
        // Without a supplied session, a builtin-kernel build gets a fresh session, and other
        // builds get the static shared session.
        if (isUserResourceSessionCodeGen)
        {
          if (config.UseBuiltinKernel)
          {
            config.ResourceSession = new ResourceSession();
          }
          else
          {
            config.ResourceSession = EngineerModeResourceSession;
          }
        }

        // The selected session is wrapped in a caching converter, which the generation passes
        // reach through envirnoment.ResourceManager.
        envirnoment.ResourceManager = new CachedResourceConverter(config.ResourceSession, new NY7ResourceConverterCollection());
        envirnoment.CancelToken = cancel;
        reportProgress(3);

        if (cancel.IsCancellationRequested)
          return handleCancel(new NY7BuildingResult() { Result = CompileResultCode.Cancellation });

        // First generation pass. The handler is given the bounds 3 and 28, the same points
        // reported just before and after this step. Passing true lets log messages from the
        // builder through.
        var compileResult = generateAsm(qcFilename, asmFileName, config, envirnoment, new RangeProgressHandler(new RelayProgressHandler(
          (p, o) =>
          {
            reportProgress(p, o);
          }
          ), 3, 28), true, cancel);
        // Added before the success check, so the files of a failed pass are still deleted in
        // cleanup.
        garbageList.AddRange(compileResult.garbageFiles);

        var program = envirnoment.CurrentProgram;
        // Read before the result check; its RomSizeInWord supplies the size limits only when a
        // .rom file exists.
        var mMaskRom = program.Body as IMicronMaskRom;
        // This overload forwards each compile message through BuildMessageAdded without adding new
        // ones.
        if (compileResult.Result != CompileResultCode.Success)
        {
          return handleError(compileResult.Messages, compileResult);
        }

        if (cancel.IsCancellationRequested)
          return handleCancel(new NY7BuildingResult() { Result = CompileResultCode.Cancellation });

        reportProgress(28, messageProvider.GetMessage(QCodeLogId.Building_ASM));
        // A non-empty ClientName in the config overrides the client declared by the program.
        var clientName = string.IsNullOrEmpty(config.ClientName) ? program.Client : config.ClientName;

        // ConfigBlockPredefine reads supportCbDefined, which generateAsm has just set, so this
        // must follow the generation pass.
        var nyasmConfig = new NyasmInvokeParameter(asmFileName, clientName, getToolName(config))
        {
          GenerateHtml = false,
          ShowDialog = config.ShowNYASMDialog,
          OutputRiff = true,

          ConfigBlockFileName = envirnoment.CbFileName,
          ConfigBlockPredefine = supportCbDefined
        };

        // Assembler progress is routed into the 28–53 slice of the overall bar.
        var asmProgress = new IncrementProgressHandler(
            new RangeProgressHandler(new RelayProgressHandler(
              (p, o) =>
              {
                reportProgress(p);
              }), 28, 53),
            10
            );
        // A reported progress of 0 is passed on as 1; every other value is passed unchanged.
        nyasmConfig.ProgressChange += (sender, progress) =>
        {
          asmProgress.ProgressChange(progress.Progress == 0 ? 1 : progress.Progress);
        };
        // Check-list definitions produced by the generation pass are handed to the assembler as
        // extra definitions.
        foreach (var keypair in compileResult.CheckListDefinitions)
        {
          nyasmConfig.ExtraDefinition.Add(keypair.Key, keypair.Value);
        }

        // The task runs the assembler and waits for its process to exit. Passing the token also
        // lets a task cancelled before Start fail to start.
        var task = new Task(() =>
        {
          nyasmInfo.Invoke(nyasmConfig);
          nyasmInfo.WaitForExit();
        }, cancel);

        // Wait(cancel) throws when the token is cancelled. Any exception here, including one from
        // the assembler task, kills the assembler process. Only a cancelled token then stops the
        // build; otherwise the output files are read.
        try
        {
          task.Start();
          task.Wait(cancel);
        }
        catch (Exception)
        {
          nyasmInfo.Kill();
        }

        if (cancel.IsCancellationRequested)
          return handleCancel(new NY7BuildingResult() { Result = CompileResultCode.Cancellation });

        // Returns the same object, so result is compileResult and keeps the messages from
        // generation.
        var result = fetchBuildingResult(compileResult);
        //Collect Rom 
        var romFileName = Path.ChangeExtension(asmFileName, ".rom");

        // When the assembler produced no .rom file, the size checks and ROM usage collection are
        // skipped entirely.
        if (File.Exists(romFileName))
        {
          int programBusySizeInWord, dataBusySizeInWord;
          var maxProgramSizeInWord = mMaskRom.RomSizeInWord;
          var maxProgramSizeCap = maxProgramSizeInWord;
          // For example, RomSizeInWord 131072 gives a cap of 65536, while 32768 stays 32768.
          if (maxProgramSizeCap > 65536) maxProgramSizeCap = 65536;
          if (!readRomFileContent(romFileName, out programBusySizeInWord, out dataBusySizeInWord))
          {
            result.Result = CompileResultCode.FatalError;
            reportProgress(100, messageProvider.GetMessage(QCodeLogId.Build_Fail));
            return handleError(messageProvider.GetMessage(QCodeLogId.Compile_Fail), result);
          }
          result.ProgramRomSizeInWord = programBusySizeInWord;
          result.MaxProgramRomSizeInWord = maxProgramSizeCap;
          result.DataRomSizeInWord = dataBusySizeInWord;
          result.MaxRomSizeInWord = mMaskRom.RomSizeInWord;

          var lstFileName = Path.ChangeExtension(asmFileName, ".lst");
          // Usage data and any recommended body are injected before the size checks, so a
          // size-failure result still carries them.
          collectRomUsageInfo(result, envirnoment.ServiceProvider, lstFileName);
          injectRecommendBody(envirnoment.CurrentProgram.Body, envirnoment.ServiceProvider, result);

          // For example, program 40000 and data 30000 against a maximum of 65536 gives over_size
          // 4464 and a DownloadError.
          if (programBusySizeInWord + dataBusySizeInWord > maxProgramSizeInWord)
          {
            int over_size = programBusySizeInWord + dataBusySizeInWord - maxProgramSizeInWord;
            var message = string.Format(messageProvider.GetMessage(QCodeLogId.ROM_CHECK_ROM_SIZE_OVER), over_size);
            result.Result = CompileResultCode.DownloadError;
            reportProgress(100, messageProvider.GetMessage(QCodeLogId.Build_Fail));
            return handleError(message, result);
          }
          // Catches a program that fits the total but exceeds the cap. For example, with a maximum
          // of 131072, a program of 70000 words passes the total check and fails here.
          if (programBusySizeInWord > maxProgramSizeCap)
          {
            var message = messageProvider.GetMessage(QCodeLogId.ROM_CHECK_PROGRAM_SIZE_OVER);
            result.Result = CompileResultCode.DownloadError;
            reportProgress(100, messageProvider.GetMessage(QCodeLogId.Build_Fail));
            return handleError(message, result);
          }
        }
           
        var asmErrFileName = Path.ChangeExtension(asmFileName, ".err");
        if (File.Exists(asmErrFileName))
        {
          // Each filter wraps the previous one. The recovery filter is outermost, and the hide-all
          // filter is inserted only when ShowAssemblerError is false. Any error left after
          // filtering turns the build into a FatalError.
          var asmErrors = File.ReadAllLines(asmErrFileName);
          var lm = ServiceProviderExtension.GetService<ICodegenLineNumberMapping>(envirnoment.ServiceProvider).AsMapping();
          IAsmMessageFilter filter = null;
          filter = new AsmMessageFilterKeepClientAsm(
           new AsmMessageFilterNoWarning(), lm);
          filter = new NY7SRAMExhaustAsmMessageFilter(filter);
          if (!config.ShowAssemblerError)
            filter = new AsmMessageFilterHideAll(filter);
          filter = new AsmMessageFilterRecovery(filter);

          var errors = filter.Filter(asmErrors, envirnoment.ServiceProvider);

          foreach (var error in errors)
          {
            // Each error is stored in the result and raised at once; the build then returns, so
            // the success tail never raises it again.
            result.AddMessage(error);

            if (null != BuildMessageAdded)
              BuildMessageAdded(error.Location, MessageSeverity.ERROR, error.Message);
          }

          if (errors.Any())
          {
            result.Result = CompileResultCode.FatalError;
            return handleError(messageProvider.GetMessage(QCodeLogId.Build_Fail), result);
          }
        }

        reportProgress(53, messageProvider.GetMessage(QCodeLogId.Make_Audio_Data));
        if (cancel.IsCancellationRequested)
          return handleCancel(new NY7BuildingResult() { Result = CompileResultCode.Cancellation });

        if (null != this.LogMessage)
          this.LogMessage(messageProvider.GetMessage(QCodeLogId.Make_Audio_Data_Detail));


        // The listing from the first assembly holds the user RAM start addresses. Storing them in
        // the config lets generateAsm pass them to the environment on the second pass.
        var userRamAddresses = retrieveUserRamRange(Path.ChangeExtension(asmFileName, ".lst"));
        config.NY7UserRamStartAddresses = userRamAddresses;
        // Second generation pass into the same asmFileName, so the next assembler run overwrites
        // the first run's .rom, .lst and .err. Passing false makes generateAsm wrap the handler in
        // MessageFilterProgressHandler.
        compileResult = generateAsm(qcFilename, asmFileName, config, envirnoment, new RangeProgressHandler(
          new RelayProgressHandler((p, o) =>
          {
            reportProgress(p, o);
          }), 53, 63), false, cancel);
        garbageList.AddRange(compileResult.garbageFiles);

        // Replaces the first pass's result, so the ROM usage and recommended body injected earlier
        // are not carried over.
        result = fetchBuildingResult(compileResult);
        if (result.Result != CompileResultCode.Success)
        {
          return handleError(compileResult.Messages, result);
        }
        if (cancel.IsCancellationRequested)
        {
          result.Result = CompileResultCode.Cancellation;
          return handleCancel(result);
        }

        // Same parameters as the first run, except that the assembler dialog is never shown.
        nyasmConfig = new NyasmInvokeParameter(asmFileName, clientName, getToolName(config))
        {
          GenerateHtml = false,
          ShowDialog = false,
          OutputRiff = true,

          ConfigBlockFileName = envirnoment.CbFileName,
          ConfigBlockPredefine = supportCbDefined
        };
        foreach (var keypair in compileResult.CheckListDefinitions)
        {
          nyasmConfig.ExtraDefinition.Add(keypair.Key, keypair.Value);
        }
        // Second assembler run, routed into the 63–88 slice.
        asmProgress = new IncrementProgressHandler(
        new RangeProgressHandler(new RelayProgressHandler(
          (p, o) =>
          {
            reportProgress(p);
          }), 63, 88),
          10);
        nyasmConfig.ProgressChange += (sender, progress) =>
        {
          asmProgress.ProgressChange(progress.Progress == 0 ? 1 : progress.Progress);
        };
        // This task is created without a token, but Wait(cancel) still throws on cancellation and
        // leads to Kill.
        task = new Task(() =>
        {
          nyasmInfo.Invoke(nyasmConfig);
          nyasmInfo.WaitForExit();
        });
        try
        {
          task.Start();
          task.Wait(cancel);
        }
        catch (Exception)
        {
          nyasmInfo.Kill();
        }
        if (cancel.IsCancellationRequested)
        {
          result.Result = CompileResultCode.Cancellation;
          return handleCancel(result);
        }

        // Same filter chain as after the first assembly, applied to the second run's .err file.
        asmErrFileName = Path.ChangeExtension(asmFileName, ".err");
        if (File.Exists(asmErrFileName))
        {
          var asmErrors = File.ReadAllLines(asmErrFileName);
          var lm = ServiceProviderExtension.GetService<ICodegenLineNumberMapping>(envirnoment.ServiceProvider).AsMapping();
          var filter = new AsmMessageFilterKeepClientAsm(
            new AsmMessageFilterNoWarning(), lm);
          IAsmMessageFilter newFilter = new NY7SRAMExhaustAsmMessageFilter(filter);
          if (!config.ShowAssemblerError)
            newFilter = new AsmMessageFilterHideAll(newFilter);
          newFilter = new AsmMessageFilterRecovery(newFilter);

          var errors = newFilter.Filter(asmErrors, envirnoment.ServiceProvider);

          foreach (var error in errors)
          {
            result.AddMessage(error);

            if (null != BuildMessageAdded)
              BuildMessageAdded(error.Location, MessageSeverity.ERROR, error.Message);

          }

          if (errors.Any())
          {
            result.Result = CompileResultCode.FatalError;
            return handleError(messageProvider.GetMessage(QCodeLogId.Build_Fail), result);
          }
        }

        if (cancel.IsCancellationRequested)
        {
          result.Result = CompileResultCode.Cancellation;
          return this.handleCancel(result);
        }

        // The second run's .rom is checked again, and its sizes fill the final result.
        romFileName = Path.ChangeExtension(asmFileName, ".rom");
        if (File.Exists(romFileName))
        {
          int programBusySizeInWord, dataBusySizeInWord;
          var maxProgramSizeInWord = mMaskRom.RomSizeInWord;

          if (!readRomFileContent(romFileName, out programBusySizeInWord, out dataBusySizeInWord))
          {
            result.Result = CompileResultCode.FatalError;
            return handleError(messageProvider.GetMessage(QCodeLogId.Compile_Fail), result);
          }

          result.ProgramRomSizeInWord = programBusySizeInWord;
          result.MaxProgramRomSizeInWord = maxProgramSizeInWord > 65536 ? 65536 : maxProgramSizeInWord;
          result.DataRomSizeInWord = dataBusySizeInWord;
          result.MaxRomSizeInWord = maxProgramSizeInWord;

          var lstFileName = Path.ChangeExtension(asmFileName, ".lst");
          this.collectRomUsageInfo(result, envirnoment.ServiceProvider, lstFileName);
          this.injectRecommendBody(envirnoment.CurrentProgram.Body, envirnoment.ServiceProvider, result);

          if (programBusySizeInWord + dataBusySizeInWord > maxProgramSizeInWord)
          {
            int over_size = programBusySizeInWord + dataBusySizeInWord - maxProgramSizeInWord;
            var message = string.Format(messageProvider.GetMessage(QCodeLogId.ROM_CHECK_ROM_SIZE_OVER), over_size);
            result.Result = CompileResultCode.DownloadError;
            return handleError(message, result);
          }
          if (programBusySizeInWord > maxProgramSizeInWord)
          {
            var message = string.Format(messageProvider.GetMessage(QCodeLogId.ROM_CHECK_PROGRAM_SIZE_OVER));
            result.Result = CompileResultCode.DownloadError;
            return handleError(message, result);
          }
        }

        // The final binary goes beside the source with a .bin extension, for example "demo.qc"
        // gives "demo.bin".
        var outputBin = Path.ChangeExtension(qcFilename, ".bin");
        using (var tempBin = new TempFile(null, ".bin"))
        {
          try
          {
            // These two version strings are appended to the assembled binary by
            // AnnexationToolInformation, which writes back to the same path.
            var tags = new[]
            {
              string.Format("{0} {1}", "Quaneno.QCode.Compiler.VALRATRA", "1.32.0.32323"),
              string.Format("{0}.FwKernel {1}", "Quaneno.QCode.Compiler.VALRATRA", "7.80 [Build 240822.00]")
            };
            var asmOutputBin = Path.ChangeExtension(asmFileName, ".bin");
            BinFileManager.AnnexationToolInformation(asmOutputBin, asmOutputBin, tags);

            // Move bin file into selected path
            if (!config.KeepIntermediateFiles)
            {
              // File.Move fails when the target exists, so any earlier output is deleted first.
              if (File.Exists(outputBin))
                File.Delete(outputBin);
              File.Move(asmOutputBin, outputBin);
            }
          }
          catch
          {
            // A failure while tagging or moving returns a fresh GeneralError result without the
            // compile messages.
            return handleError(messageProvider.GetMessage(QCodeLogId.CANNOT_OPEN_AUDIO_BIN_FILE), new NY7BuildingResult() { Result = CompileResultCode.GeneralError });
          }
        }

        if (config.GenerateChecklist)
        {
          // The checklist uses the resolved clientName instead of reading one from the binary.
          var checkListConfig = new CheckListConfig(null, ToolId.NONE);
          checkListConfig.ForceClientName = clientName;
          // This reads the .bin beside the .asm, or outputBin when intermediate files are not kept,
          // since that file has already been moved there above.
          HtmlManager.GenerateHtml(config.KeepIntermediateFiles ? Path.ChangeExtension(asmFileName, ".bin") : outputBin, Path.ChangeExtension(outputBin, ".htm"), checkListConfig);
        }

        reportProgress(100);

        // On success every collected message is raised here, with its own severity.
        foreach (var msg in result.Messages)
        {
          if (null != BuildMessageAdded)
            BuildMessageAdded(msg.Location, msg.Severity, msg.Message);
        }

        if (null != this.BuildCompleted)
          this.BuildCompleted(result);

        return result;
      }
      catch (Exception e)
      {
        // The message embeds the exception's stack trace, and a fresh GeneralError result replaces
        // any partial result.
        var message = string.Format(messageProvider.GetMessage(QCodeLogId.INNER_EXCEPTION), e.StackTrace);
        return handleError(message, new NY7BuildingResult() { Result = CompileResultCode.GeneralError });
      }
      finally
      {
        // Delete intermediate file
        if (!config.KeepIntermediateFiles)
        {
          // A header placed beside the assembly file is removed along with the reported garbage.
          garbageList.Add(Path.Combine(Path.GetDirectoryName(asmFileName), "UserRam.h"));
          foreach(var garbage in garbageList)
          {
            try
            {
              // GetAttributes throws for a missing path; the empty catch skips it and moves to the
              // next entry.
              var attr = File.GetAttributes(garbage);
              if (attr.HasFlag(FileAttributes.Directory))
                IOUtils.SafeDeleteDirectory(garbage);
              else
                File.Delete(garbage);
            }
            catch
            {
            }
          }

          // Every extension is applied to the random base name, for example "ab12cd34.lst". Delete
          // failures are ignored.
          var tempFiles = new List<string>(new[] { ".cb", ".asm", ".err", ".tmp", ".fpga", ".hex", ".ind", ".lst", ".mdg", ".rom", ".bin", ".elf", ".fpga", ".fpga2", ".o"})
            .Select(o => Path.Combine(Path.GetDirectoryName(asmFileName), Path.GetFileNameWithoutExtension(asmFileName) + o));
          foreach (var tempFile in tempFiles)
          {
            try
            {
              File.Delete(tempFile);
            }
            catch
            {
            }
          }

          // The whole building directory is removed only when it lies under the system temp path,
          // compared without regard to case.
          if(config.BuildingDirectory.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
          {
            IOUtils.SafeDeleteDirectory(config.BuildingDirectory);
          }

          // This includes the static shared session when it was picked: that session is cleaned up
          // while the static field keeps it for later builds.
          if (isUserResourceSession)
          {
            try
            {
              config.ResourceSession.Cleanup();
              IOUtils.SafeDeleteDirectory(resourcePoolPath);
            }
            catch
            {
            }
          }
        }
        else
        {
          // Copy generated file into build dir.
          var intermfiles = new[] { ".asm", ".bin", ".fpga", ".ind", ".lst", ".mdg", ".rom" };
          // Each intermediate that exists is renamed from the random base name to the source's
          // base name in the building directory, for example "ab12cd34.lst" becomes "demo.lst".
          // Any earlier file with that name is replaced.
          foreach (var ext in intermfiles)
          {
            var file = Path.ChangeExtension(asmFileName, ext);
            if (File.Exists(file))
            {
              var moveFile = Path.Combine(config.BuildingDirectory, Path.GetFileNameWithoutExtension(qcFilename) + ext);
              if (File.Exists(moveFile))
                File.Delete(moveFile);
              File.Move(file, moveFile);
            }
          }
        }
      }
    }

    /// <summary>
    /// Asks the IRecommendedBodyService for a better mask ROM body. Only when one is found is it
    /// attached as an IRecommendedBodyResult extra; otherwise the result is left unchanged.
    /// </summary>
    private void injectRecommendBody(IMaskRom body, IServiceContainer provider, NY7BuildingResult result)
    {
      if (!provider.GetService<IRecommendedBodyService>().TryFind(body, result, provider, out var recommendBody)) return;

      var extraResult = new RecommendedBodyExtraResult() { Body = recommendBody };

      result.Inject(typeof(IRecommendedBodyResult), extraResult);
    }

    /// <summary>
    /// Scans the file line by line for an assignment such as "  ICBODY = ABC12", ignoring case and
    /// allowing leading blanks. The first line whose name MaskRomManager knows decides the family.
    /// A missing file or no known name yields ChipFamily.NONE.
    /// </summary>
    private ChipFamily checkForFamily(string filename)
    {
      if (!File.Exists(filename)) return ChipFamily.NONE;

      var lines = File.ReadLines(filename);
      var regIcBody = new Regex("^[ \\t]*icbody[ \\t]*=[ \\t]*(?<body>[a-zA-Z0-9]+)", RegexOptions.IgnoreCase);
      foreach (var line in lines)
      {
        var body = regIcBody.Match(line);
        if (!body.Success) continue;

        var bodyName = body.Groups["body"].Value;
        var bodyInfo = MaskRomManager.GetBody(bodyName);
        if (bodyInfo == null) continue;

        return bodyInfo.Family;
      }
      return ChipFamily.NONE;
    }

    private void reportProgress(int p)
    {
      if (null != this.ProgressChanged)
        this.ProgressChanged(p);
    }

    /// <summary>
    /// Same as the single-argument overload, and also logs message.ToString() when the message is
    /// not null.
    /// </summary>
    private void reportProgress(int p, object message)
    {
      if (null != this.ProgressChanged)
        this.ProgressChanged(p);
      if (null != this.LogMessage && null != message)
        this.LogMessage(message.ToString());
    }

    /// <summary>
    /// Returns its argument unchanged, so callers keep working on the same result object.
    /// </summary>
    private NY7BuildingResult fetchBuildingResult(NY7BuildingResult compileResult)
    {
      return compileResult;
    }


    /// <summary>
    /// Runs one code-generation pass into asmFilePathName. It creates a fresh QCodeProgram on env,
    /// registers the services the builder reads, deletes old outputs beside the source, builds the
    /// assembly, and extracts the kernel on success.
    /// </summary>
    private NY7BuildingResult generateAsm(string filename, string asmFilePathName, QCodeBuildConfig config, BuildEnvironment env, IProgressHandler progress, bool outputLogMessage, CancellationToken cancel)
    {
      var option = CompileOption.Default;
      option |= CompileOption.GarbageMode;

      if (config.UseBuiltinKernel)
        option |= CompileOption.UseBuitinKernel;

      option |= CompileOption.GenerateResource;
      // Reads Item1 and Item2 of the config tuple, so it must be non-null. On the first pass it
      // holds whatever the config already carried.
      env.SetNY7UserRamStartAddress(config.NY7UserRamStartAddresses.Item1, config.NY7UserRamStartAddresses.Item2);

      var program = new QCodeProgram();
      env.CurrentProgram = program;
      program.Context = env;
      program.Messages = new MessageCollector(this.messageProvider);
      // These registrations replace the previous pass's entries on the shared environment's
      // service provider.
      env.ServiceProvider.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(resourcePoolPath));
      env.ServiceProvider.Set(typeof(IMessageProvider), this.messageProvider);
      env.ServiceProvider.Set(typeof(IResourceCollectService), new ResourceCollectService(Path.GetDirectoryName(asmFilePathName)));
      env.ServiceProvider.Set(typeof(ICompileConfig), config);
      // Also sets NYASM_CB_DEFINE on the program config when the assembler supports it.
      supportCbDefined = checkNyasmFunction(env.ServiceProvider);

      // Runs on both passes and removes the outputs of an earlier build before new ones are
      // written.
      if (!config.KeepIntermediateFiles)
      {
        cleanOldResultFiles(env.ServiceProvider.GetService<IErrorCollect>(), filename);
      }

      var asmBuilder = new AsmBuilder();
      asmBuilder.ProgramRomOver16k = config.ProgramRomOver16k;
      if (outputLogMessage)
        asmBuilder.ProgressHandler = progress;
      else
        asmBuilder.ProgressHandler = new MessageFilterProgressHandler(progress);
      var result = asmBuilder.Build(filename, env);

      // Kernel extraction runs only after a successful pass that has resource generation enabled
      // on the environment.
      if (result.Result == CompileResultCode.Success && env.GenerateResources)
        this.extractKernel(filename, env.ServiceProvider);

      return result;
    }

    private IMessageProvider createMessageProvider(string lang)
    {
      return new MessageProvider(LangUtil.ConvertToLang(lang));
    }

    /// <summary>
    /// Looks for lines such as "L_PG1_VarStart constant 2C0" in the listing. The value is prefixed
    /// with 0x before parsing, so 2C0 is read as hex. A name that never appears stays -1, and a
    /// later match overwrites an earlier one. A missing listing makes the FileStream throw, which
    /// buildBody's catch turns into a GeneralError.
    /// </summary>
    private Tuple<int, int> retrieveUserRamRange(string lstFileName)
    {
      var l_pg0_var_start_addr = -1;
      var l_pg1_var_start_addr = -1;
      var pattern = new Regex(@"(?<name>L_PG[01]_VarStart)[ \t]+constant[ \t]+(?<value>[0-9a-f]+)", RegexOptions.IgnoreCase);
      using (var sr = new StreamReader(new FileStream(lstFileName, FileMode.Open, FileAccess.Read)))
      {
        var line = string.Empty;

        while (!sr.EndOfStream)
        {
          line = sr.ReadLine();

          var matchers = pattern.Matches(line);

          foreach (var matcher in matchers.OfType<Match>())
          {
            if (!matcher.Success) continue;
            var name = matcher.Groups["name"].Value;
            var value = StringUtils.ParseInteger("0x" + matcher.Groups["value"].Value, 0x400);

            if (string.Equals("l_pg0_varstart", name, StringComparison.OrdinalIgnoreCase))
            {
              l_pg0_var_start_addr = value;
            }
            else if (string.Equals("l_pg1_varstart", name, StringComparison.OrdinalIgnoreCase))
            {
              l_pg1_var_start_addr = value;
            }
          }
        }
      }
      return Tuple.Create(l_pg0_var_start_addr, l_pg1_var_start_addr);
    }

    /// <summary>
    /// Ignores the progress value and forwards only the message to LogMessage.
    /// </summary>
    private void onProgressChanged(int progress, string message)
    {
      if (null != this.LogMessage)
        this.LogMessage(message);
    }

    private void sendMessageToEvent(IEnumerable<QCodeMessage> qCodeMessages)
    {
      if (null != this.BuildMessageAdded)
      {
        foreach (var msg in qCodeMessages)
        {
          this.BuildMessageAdded(msg.Location, msg.Severity, msg.Message);
        }
      }
    }

    /// <summary>
    /// Forwards messages that already belong to the result, so nothing is added to it. It then logs
    /// the compile failure, reports 100 and raises BuildCompleted.
    /// </summary>
    private NY7BuildingResult handleError(IEnumerable<QCodeMessage> qCodeMessages, NY7BuildingResult result)
    {
      this.sendMessageToEvent(qCodeMessages);
      if (null != this.LogMessage)
        this.LogMessage(messageProvider.GetMessage(QCodeLogId.Compile_Fail));

      reportProgress(100);

      if (null != this.BuildCompleted)
        this.BuildCompleted(result);

      return result;
    }

    /// <summary>
    /// Adds the text to result.Msgs as a BUILD_ERROR without a location and raises it as an error.
    /// It then logs, reports 100 and raises BuildCompleted.
    /// </summary>
    private NY7BuildingResult handleError(string message, NY7BuildingResult result)
    {
      result.Msgs.Add(new QCodeError(Location.NO_LOCATION, message, QCodeErrorId.BUILD_ERROR));
      if (null != this.BuildMessageAdded)
        this.BuildMessageAdded(Location.NO_LOCATION, MessageSeverity.ERROR, message);

      if (null != this.LogMessage)
        this.LogMessage(messageProvider.GetMessage(QCodeLogId.Compile_Fail));

      reportProgress(100);

      if (null != this.BuildCompleted)
        this.BuildCompleted(result);

      return result;
    }

    /// <summary>
    /// Raises the cancel text as a warning rather than an error. The result is returned with
    /// whatever code the caller set.
    /// </summary>
    private NY7BuildingResult handleCancel(NY7BuildingResult result)
    {
      if (null != this.BuildMessageAdded)
        this.BuildMessageAdded(Location.NO_LOCATION, MessageSeverity.WARN, messageProvider.GetMessage(QCodeLogId.Cancel));
      if (null != this.LogMessage)
        this.LogMessage(messageProvider.GetMessage(QCodeLogId.Cancel));

      reportProgress(100);

      if (null != this.BuildCompleted)
        this.BuildCompleted(result);

      return result;
    }

    /// <summary>
    /// Reads three INI-style keys from the .rom file, and any missing key falls back to "0". DROM
    /// Total is the whole used size, so data is total minus program. For example, PROM 3000 and
    /// DROM 5000 give program 3000 and data 2000. When OVERDROM holds the checksum-space text, 8
    /// words are added, giving 2008.
    /// </summary>
    private bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
    {
      if (!File.Exists(romFileName))
      {
        ProgramRomSizeInWord = 0;
        DataRomSizeInWord = 0;
        return false;
      }

      var keyDef = "0";
      var builder = new StringBuilder(255);
      var builder2 = new StringBuilder(255);
      var builder3 = new StringBuilder(255);

      IniFile.GetPrivateProfileString("PROM", "Total", keyDef, builder, 255, romFileName);
      ProgramRomSizeInWord = StringUtils.ParseInteger(builder.ToString(), 1024);

      IniFile.GetPrivateProfileString("DROM", "Total", keyDef, builder2, 255, romFileName);
      var totalROMSize = StringUtils.ParseInteger(builder2.ToString(), 1024);
      DataRomSizeInWord = totalROMSize - ProgramRomSizeInWord;
      IniFile.GetPrivateProfileString("OTHER", "OVERDROM", keyDef, builder3, 255, romFileName);
      if (string.Equals(builder3.ToString(), "No ROM space for checksum data", StringComparison.OrdinalIgnoreCase))
      {
        DataRomSizeInWord = DataRomSizeInWord + 8;
      }

      return true;
    }

    /// <summary>
    /// Does nothing without a listing file. Otherwise it attaches a RomUsageResult with the four
    /// sizes already on the result, records label addresses from the listing, and builds a usage
    /// tree from the mark service's items.
    /// </summary>
    private void collectRomUsageInfo(BuildingResultImpl result, IServiceProvider provider, string lstFileName)
    {
      if (!File.Exists(lstFileName)) return;

      var extraResult = new RomUsageResult();
      extraResult.SetRomSizeInWord(result.DataRomSizeInWord, result.ProgramRomSizeInWord, result.MaxProgramRomSizeInWord, result.MaxRomSizeInWord);
      result.Inject(typeof(IRomUsageResult), extraResult);

      var nyasmRomMarkService = provider.GetService<INyasmRomMarkService>();

      // For example "Main_@@START Label 0100" records the name "Main_@@START" at address 0x100.
      // The address must end the line, because the pattern is anchored with $.
      var pattern = new Regex(@"^([\w@]+_(@@START|@@END))\s+Label\s+(\w+)$", RegexOptions.IgnoreCase);
      var lines = File.ReadAllLines(lstFileName);
      foreach (var line in lines)
      {                       
        var m = pattern.Match(line);
        if (m.Success)
        {
          var name = m.Groups[1].Value;
          var rawValue = m.Groups[3].Value;
          var val = StringUtils.ParseInteger("0x" + rawValue, 0x400);

          nyasmRomMarkService.SetLabelAddress(name, val);
        }
      }

      // Each entry pairs a top-level item type with the item types listed beneath it in the usage
      // tree.
      var markSpecs = new[]
      {
        new {
          type = ResourceType.Program,
          subTypes = new[]{ ResourceType.AssemblerCode },
        },
        new {
          type = ResourceType.Resource,
          subTypes = new[]{ ResourceType.Audio, ResourceType.Slot, ResourceType.Vector },
        },
        new {
          type = ResourceType.Kernel,
          subTypes = new[]{ ResourceType.KernelCode, ResourceType.Control },
        }
      };

      foreach (var spec in markSpecs)
      {
        // Only the first item of the top-level type is used. When none exists, its sub-items are
        // skipped as well.
        var markItem = nyasmRomMarkService.AllItems.FirstOrDefault(item => item.Type == spec.type);
        if (markItem != null)
        {
          var usage = new RomUsage { DisplayName = markItem.DisplayName };
          usage.SetRomSizeInWord(markItem.SizeInWord);
          extraResult.AddUsage(usage);

          foreach (var it in nyasmRomMarkService.AllItems.Where(item => spec.subTypes.Contains(item.Type)))
          {
            var subUsage = new RomUsage { DisplayName = it.DisplayName };
            subUsage.SetRomSizeInWord(it.SizeInWord);

            usage.Add(subUsage);
          }
        }
      }
    }

    /// <summary>
    /// For a source such as "demo.qc", deletes demo.bin, demo.htm, demo_SPI.bin and the other
    /// suffixed files beside it, passing the error collector to each delete.
    /// </summary>
    private void cleanOldResultFiles(IErrorCollect ec, string sourceFileName)
    {
      var suffix = new[] { ".bin", ".htm", "_SPI.bin", "_SPI_NY.bin", "_Pack.bin" , "_SPI_NY.htm" };
      foreach (var ss in suffix)
      {
        var file = Path.Combine(Path.GetDirectoryName(sourceFileName), Path.GetFileNameWithoutExtension(sourceFileName) + ss);
        if (File.Exists(file))
        {
          Utility.SafeDeleteFile(ec, file);
        }
      }
    }

    /// <summary>
    /// A non-empty ApplicationName from the config wins. Next comes the product name attribute on
    /// the entry assembly, which can be null when the host is not a managed executable. Otherwise a
    /// fixed default name is returned.
    /// </summary>
    private String getToolName(QCodeBuildConfig config)
    {
      if (!string.IsNullOrEmpty(config.ApplicationName))
        return config.ApplicationName;

      var entryAssm = System.Reflection.Assembly.GetEntryAssembly();
      if(null != entryAssm)
      {
        var attrs = entryAssm.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
        if (null != attrs && attrs.Length > 0)
        {
          var productAttr = attrs[0] as QuanenoProductNameAttribute;
          if(null != productAttr)
          {
            return productAttr.ProductName;
          }
        }
      }

      return "Q-Code 4.60";
    }

    /// <summary>
    /// Created on first access; every later access returns the same instance.
    /// </summary>
    private static ResourceSession EngineerModeResourceSession
    {
      get
      {
        if (null == engineerModeSession)
        {
          engineerModeSession = new ResourceSession();
        }
        return engineerModeSession;
      }
    }

    /// <summary>
    /// Runs a KernelExtractor for the source file against the pass's service provider.
    /// </summary>
    void extractKernel(string qcFileName, IServiceProvider provider)
    {
      var processor = new KernelExtractor(qcFileName);
      processor.Execute(provider);
    }

    /// <summary>
    /// Returns false when the assembler is not installed or lacks config-block predefines.
    /// Otherwise it turns on NYASM_CB_DEFINE in the program config as a side effect and returns
    /// true.
    /// </summary>
    bool checkNyasmFunction(IServiceProvider provider)
    {
      var nyasmTool = new NyasmTool();
      if (!nyasmTool.HasInstalled()) return false;

      var funcSupport = nyasmTool.GetSuportFunction();
      if (!funcSupport.Contains(ToolFunction.AddCBPredefine)) return false;

      var cfg = provider.GetService<IProgramConfig>();

      cfg.Set(ConfigId.NYASM_CB_DEFINE);
      return true;
    }
    #endregion
  }

}
