/*
 * Compiles a source file into ROM images in two rounds of code generation and assembly, and
 * reports progress, messages and completion through events. Build passes the token to buildBody,
 * which checks the assembler, prepares a BuildEnvironment, runs generateAsm, runs the external
 * assembler, and checks its .rom and .err outputs. The listing from that first run supplies the
 * user RAM start addresses. These are stored on the config so the second generateAsm and assembler
 * run can use them. The final .bin is then copied next to the source, SPI flash outputs and an
 * optional HTML checklist follow, and a finally block removes intermediate files.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Processors;
using Quaneno.QCode.Compiler.NY6.Resources;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using Quaneno.Tools.Nyasm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.QCode.Compiler.NY6.Infos;
using Quaneno.Bin;
using Quaneno.Tools;
using Quaneno.Bin.Core;
using Quaneno.Resources;
using Quaneno.Bin.Html;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// Derives from MarshalByRefObject, so callers in another application domain reach it through a
    /// proxy. The events report back to the caller. The fields are rewritten during each build and
    /// read by the helper methods, so those helpers depend on buildBody having set them first.
    /// </summary>
    class QCodeBuilder : MarshalByRefObject, ICompiler
    {
        public event Action<IBuildingResult> BuildCompleted;
        public event QCodeMessageEventHandler BuildMessageAdded;
        public event QCodeBuildProgressEventHandler ProgressChanged;
        public event QCodeBuildLogEventHandler LogMessage;
        /// <summary>
        /// Folder that backs the resource slot provider. It is set in buildBody before generateAsm
        /// registers it again on each pass, and it is deleted at the end only when the build
        /// created its own resource session.
        /// </summary>
        private string resourcePoolPath;
        /// <summary>
        /// Chosen from the config language at the start of each build. Every handleError and
        /// handleCancel path formats text through it, so it must be set before any of them runs.
        /// </summary>
        private IMessageProvider messageProvider;

        /// <summary>
        /// Refreshed by checkNyasmFunction inside each generateAsm pass and copied into
        /// ConfigBlockPredefine of the assembler parameters built after that pass.
        /// </summary>
        private bool supportCbDefined = false;

        /// <summary>
        /// Runs the whole build synchronously on the calling thread and returns the same result
        /// object that BuildCompleted receives.
        /// </summary>
        public IBuildingResult Build(string filename, ICompileConfig config, ICancellationTokenSource cancelSource)
        {
            CancellationToken cancel = cancelSource.Token;
            return buildBody(filename, config, cancel);
        }

        /// <summary>
        /// Overall progress goes 0, then 3, then 3–28 for the first generation, 28–53 for the first
        /// assembly, 53–63 and 63–88 for the second pair, and finally 100. Each return goes through
        /// handleError, handleCancel or the success tail, and each of these raises BuildCompleted
        /// once before returning.
        /// </summary>
        private IBuildingResult buildBody(string filename, ICompileConfig cfg, CancellationToken cancel)
        {
            // Records whether the caller supplied a resource session. Only a session created here
            // is cleaned up in the finally block, along with its pool folder.
            var singleSession = cfg.ResourceSession == null;
            QCodeBuildConfig config = null;
            // A plain ICompileConfig is wrapped in a QCodeBuildConfig so the build settings read
            // below are available.
            if (cfg is QCodeBuildConfig)
            {
                config = (QCodeBuildConfig)cfg;
            }
            else
            {
                config = new QCodeBuildConfig(cfg);
            }
            // Must come before the assembler check, because that check's failure path formats its
            // message through this provider.
            messageProvider = createMessageProvider(config.Lang);

            IToolInfo nyasmInfo;
            // nyasmInfo is used later to start, wait for and kill the assembler in both runs.
            bool hasNyasm = ToolInfoManager.TryGetInfo(ToolId.NYASM, out nyasmInfo);
            // Rejects a missing assembler and any version below 2.23.
            if (!hasNyasm || nyasmInfo.Version.MajorNumber < 2
                || (nyasmInfo.Version.MajorNumber == 2 && nyasmInfo.Version.MinorNumber < 23))
            {
                string message = messageProvider.GetMessage(QCodeErrorId.TOOL_NYASM_NOT_FOUND);
                var comp_result = new NY6BuildingResult() { Result = CompileResultCode.TaskFail };
                return handleError(message, comp_result);
            }

            reportProgress(0);
            // compile
            CompileOption compile_option = 0;
            // These options only configure the BuildEnvironment. generateAsm builds its own option
            // set for each pass and always includes cleanup there.
            if (!config.KeepIntermediateFiles)
            {
                compile_option |= CompileOption.CLEANUP_INTERMEDIATE;
            }
            if (config.UseBuiltinKernel)
            {
                compile_option |= CompileOption.KERNEL;
            }

            // With intermediates kept, the assembly file takes the source's name, so demo.qc
            // becomes demo.asm in the building directory. Otherwise a random name is used, and the
            // finally block later deletes files by that base name.
            string targetFileName = Path.Combine(
                config.BuildingDirectory,
                Path.ChangeExtension(cfg.KeepIntermediateFiles
                ? Path.GetFileName(filename) : Path.GetRandomFileName(), ".asm"));
            // Resources go to a shared folder under the temp path, or to an _obj folder inside the
            // building directory when intermediates are kept.
            resourcePoolPath = Path.Combine(Path.GetTempPath(), "qc_session");
            if (config.KeepIntermediateFiles)
            {
                resourcePoolPath = Path.Combine(
                    config.BuildingDirectory, "_obj");
            }
            var workingFiles = new List<string>();
            try
            {
                IOutputWriterProvider targetProvider = new FileOutputWriterProvider(targetFileName);
                IInputStreamProvider sourceProvider = new FileInputStreamProvider(filename);
                // The environment reads the source through sourceProvider and writes the assembly
                // file through targetProvider.
                BuildEnvironment env = new BuildEnvironment(
                    filename,
                    config.BuildingDirectory,
                    compile_option,
                    targetProvider,
                    sourceProvider);
                env.ServiceProvider.Set(typeof(Quaneno.QCode.Compiler.Resources.IResourceSlotProvider),
                    new Quaneno.QCode.Compiler.Resources.FolderResourceSlotProvider(resourcePoolPath));
                // A session created here is stored on the config, so the second generateAsm pass
                // and the caching converter share it.
                if (config.ResourceSession == null)
                {
                    config.ResourceSession = new ResourceSession();
                }
                env.ResourceManager = new CachedResourceConverter(
                    config.ResourceSession, new NY6ResourceConverterCollection());
                env.CancelToken = cancel;

                // Caller-supplied services are registered after the slot provider, so an entry for
                // the same service type is set last.
                foreach (var item in config.ServiceInstance)
                {
                    env.ServiceProvider.Set(item.Item1, item.Item2);
                }

                reportProgress(3);

                // First pass: generates assembly within the 3–28 band of overall progress. Passing
                // true hands the progress handler to the generator unwrapped.
                NY6BuildingResult comp_result = generateAsm(
                        filename,
                        config,
                        env,
                        new RangeProgressHandler(
                            new RelayProgressHandler(
                            (p, o) => { reportProgress(p, o); }
                       ), 3, 28), true, cancel);

                // Garbage files are recorded before the result is checked, so the finally block
                // removes them on failure as well.
                workingFiles.AddRange(comp_result.garbageFiles);
                // The program and its mask ROM body come from this first pass and are kept after
                // the second pass replaces env.CurrentProgram. They supply the client name, both
                // ROM checks and the SPI file.
                QCodeProgram program = env.CurrentProgram as QCodeProgram;
                var mask_rom = program.Body as IMicronMaskRom;

                if (comp_result.Result != CompileResultCode.OK)
                {
                    return handleError(comp_result.Messages, comp_result);
                }

                if (cancel.IsCancellationRequested)
                {
                    return handleCancel(new NY6BuildingResult() { Result = CompileResultCode.Cancelled });
                }

                // An explicit client name in the config overrides the one the program declares.
                string client_name =
                    string.IsNullOrEmpty(config.ClientName) ?
                    program.Client : config.ClientName;
 

                // First assembler run. ShowDialog follows the config here but is forced off on the
                // second run.
                NyasmInvokeParameter asm_config = new NyasmInvokeParameter(
                     targetFileName, client_name, getToolName(config))
                {
                    ConfigBlockFileName = env.CbFilename,
                    GenerateHtml = false,
                    ShowDialog = config.ShowNYASMDialog,
                    OutputRiff = true,
                    ConfigBlockPredefine=supportCbDefined
                };
                // Maps the assembler's own progress into the 28–53 band of overall progress.
                IProgressHandler asmProgress = new IncrementProgressHandler(
                    new RangeProgressHandler(
                    new RelayProgressHandler(
                    (p, o) => { reportProgress(p); }),
                     28, 53), 10);
                // A zero progress report from the assembler is passed on as 1.
                asm_config.ProgressChange += (sender, args) =>
                    {
                        asmProgress.ProgressChange(args.Progress == 0 ? 1 : args.Progress);
                    };

                // Definitions collected during generation are passed to the assembler as extra
                // defines.
                foreach (var item in comp_result.CheckListDefinitions)
                {
                    asm_config.ExtraDefinition.Add(item.Key, item.Value);
                }

                // The assembler runs on a separate task so that the wait below can be cut short by
                // the token.
                Task ASM_Tool_Task = new Task(() =>
                {
                    nyasmInfo.Invoke(asm_config);
                    nyasmInfo.WaitForExit();
                }, cancel);
                // Wait throws OperationCanceledException when the token fires and
                // AggregateException when the task faults. Either way the assembler process is
                // killed, and the cancel check below decides whether the build stops.
                try
                {
                    ASM_Tool_Task.Start();
                    ASM_Tool_Task.Wait(cancel);
                }
                catch (Exception)
                {
                    nyasmInfo.Kill();
                }

                if (cancel.IsCancellationRequested)
                {
                    return handleCancel(new NY6BuildingResult{Result = CompileResultCode.Cancelled});
                }

                // fetchBuildingResult returns its argument, so buildingResult and comp_result are
                // the same object here.
                NY6BuildingResult buildingResult = fetchBuildingResult(comp_result);

                #region Analyze *.err for memory overflow
                // ROM check after the first run. A missing .rom file skips the size checks and the
                // usage collection entirely.
                string romFileName = Path.ChangeExtension(targetFileName, ".rom");
                if (File.Exists(romFileName))
                {
                    var ProramRomSizeInWord = 0;
                    var DataRomSizeInWord = 0;
                    var MaxRomSizeInWord = mask_rom.RomSizeInWord;
                    // Program ROM is limited to the smaller of the mask ROM size and
                    // IOUtils.Unit.Size64KB.
                    var MaxProgramRomSizeInWord = MaxRomSizeInWord;
                    if (MaxProgramRomSizeInWord > IOUtils.Unit.Size64KB)
                    {
                        MaxProgramRomSizeInWord = IOUtils.Unit.Size64KB;
                    }
                    // readRomFileContent returns false only when the file is missing, which
                    // File.Exists has just ruled out.
                    if (!readRomFileContent(romFileName,
                        out ProramRomSizeInWord, out DataRomSizeInWord))
                    {
                        buildingResult.Result = CompileResultCode.TaskFail;
                        return handleError(messageProvider.GetMessage(QCodeLogId.ERR_ANALYZE_ROM), buildingResult);
                    }
                    // add memory information
                    buildingResult.ProgramRomSizeInWord = ProramRomSizeInWord;
                    // The per-bank usage and the recommended body are attached before the overflow
                    // checks, so a failing result still carries them.
                    buildingResult.MaxProgramRomSizeInWord = MaxProgramRomSizeInWord;
                    buildingResult.DataRomSizeInWord = DataRomSizeInWord;
                    buildingResult.MaxRomSizeInWord = mask_rom.RomSizeInWord;
                    string lstFileName = Path.ChangeExtension(targetFileName, ".lst");
                    collectRomUsageInfo(buildingResult, env.ServiceProvider, lstFileName);
                    // inject recommend body
                    injectRecommendBody(env.CurrentProgram.Body, env.ServiceProvider, buildingResult);

                    // Total overflow is tested first. With a 1000-word maximum, 700 program words
                    // and 400 data words, the message reports 100 words over. The program-only
                    // limit is checked only when the total fits.
                    if (ProramRomSizeInWord + DataRomSizeInWord > MaxRomSizeInWord)
                    {
                        var over_size = ProramRomSizeInWord + DataRomSizeInWord - MaxRomSizeInWord;
                        var str = string.Format(messageProvider.GetMessage(QCodeLogId.OVER_MAX_ROM), over_size);
                        buildingResult.Result = CompileResultCode.ResourceOverMax;
                        return handleError(str, buildingResult);
                    }
                    else if (ProramRomSizeInWord > MaxProgramRomSizeInWord)
                    {
                        var str = messageProvider.GetMessage(QCodeLogId.OVER_MAX_PROGRAM_ROM);
                        buildingResult.Result = CompileResultCode.ResourceOverMax;
                        return handleError(str, buildingResult);
                    }
                }

                // Assembler messages are read from the .err file, if one exists, after the ROM
                // checks.
                string errFileName = Path.ChangeExtension(targetFileName, ".err");
                if (File.Exists(errFileName))
                {
                    string[] lines = File.ReadAllLines(errFileName);

                    // The line-number mapping registered during code generation is passed to the
                    // filter that keeps client assembly messages.
                    var cgMapping = env.ServiceProvider.GetService<ICodegenLineNumberMapping>().AsMapping();
                    IAsmMessageFilter filter = null;

                    // Filters are nested outward from the no-warning filter. The hide-all layer is
                    // added only when assembler errors are not to be shown, and the recovery layer
                    // always wraps the rest.
                    filter = new AsmMessageFilterKeepClientAsm(new AsmMessageFilterNoWarning(), cgMapping);
                    filter = new NY6SRAMExhaustAsmMessageFilter(filter);
                    if(!config.ShowAssemblerError)
                    {
                        filter = new AsmMessageFilterHideAll(filter);
                    }
                    filter = new AsmMessageFilterRecovery(filter);

                    // Each message that survives the filters is added to the result and raised as
                    // an error. Any message at all fails the build.
                    IEnumerable<QCodeMessage> messages = filter.Filter(lines, env.ServiceProvider);
                    foreach (QCodeMessage message in messages)
                    {
                        comp_result.AddMessage(message);
                        if (BuildMessageAdded != null)
                        {
                            BuildMessageAdded(message.Location, MessageSeverity.Error, message.Message);
                        }
                    }
                    if (messages.Any())
                    {
                        comp_result.Result = CompileResultCode.TaskFail;
                        return handleError(messageProvider.GetMessage(QCodeLogId.ERR_MSG_FOUND), comp_result);
                    }
                }
                #endregion Analyze *.err for memory overflow

                if (cancel.IsCancellationRequested)
                {
                    return handleCancel(new NY6BuildingResult { Result = CompileResultCode.Cancelled });
                }

                LogMessage?.Invoke(messageProvider.GetMessage(QCodeLogId.STAGE5));

                // retrieve location of L_PGn_VarStart from *.lst
                var userRamAnnex = retrieveUserRamRange(Path.ChangeExtension(targetFileName, ".lst"));
                // Stored on the config because generateAsm reads the addresses from there. Labels
                // missing from the listing are passed on as -1.
                config.NY6UserRamStartAddresses = userRamAnnex;

                // Second pass: regenerates assembly with the addresses now known, within the 53–63
                // band. Passing false makes generateAsm wrap the handler in a
                // MessageFilterProgressHandler.
                comp_result = generateAsm(
                        filename,
                        config,
                        env,
                        new RangeProgressHandler(
                            new RelayProgressHandler(
                                (p, o) => { reportProgress(p, o); })
                            , 53, 63), false, cancel);
                // The second pass's garbage files are added to the same cleanup list.
                workingFiles.AddRange(comp_result.garbageFiles);
                buildingResult = fetchBuildingResult(comp_result);
                if (buildingResult.Result != CompileResultCode.OK)
                {
                    return handleError(comp_result.Messages, buildingResult);
                }
                if (cancel.IsCancellationRequested)
                {
                    return handleCancel(buildingResult);
                }

                // Second assembler run over the regenerated assembly file. The dialog stays hidden
                // and progress goes to the 63–88 band.
                asm_config = new NyasmInvokeParameter(
                     targetFileName, client_name, getToolName(config))
                {
                    ConfigBlockFileName = env.CbFilename,
                    GenerateHtml = false,
                    ShowDialog = false,
                    OutputRiff = true,
                    ConfigBlockPredefine=supportCbDefined
                };
                foreach (var item in comp_result.CheckListDefinitions)
                {
                    asm_config.ExtraDefinition.Add(item.Key, item.Value);
                }
                asmProgress = new IncrementProgressHandler(
                    new RangeProgressHandler(
                    new RelayProgressHandler(
                    (p, o) => { reportProgress(p); }),
                     63, 88), 10);
                asm_config.ProgressChange += (sender, progress) =>
                {
                    asmProgress.ProgressChange(progress.Progress == 0 ? 1 : progress.Progress);
                };
                // This task is created without the token, so only the Wait below observes
                // cancellation.
                ASM_Tool_Task = new Task(() =>
                {
                    nyasmInfo.Invoke(asm_config);
                    nyasmInfo.WaitForExit();
                });
                try
                {
                    ASM_Tool_Task.Start();
                    ASM_Tool_Task.Wait(cancel);
                }
                catch (Exception)
                {
                    nyasmInfo.Kill();
                }

                if (cancel.IsCancellationRequested)
                {
                    return handleCancel(buildingResult);
                }

                #region Analyze *.err for memory overflow
                // Uses the same filter chain as the first run. Any surviving message fails the
                // build before the final ROM check.
                errFileName = Path.ChangeExtension(targetFileName, ".err");
                if (File.Exists(errFileName))
                {
                    string[] lines = File.ReadAllLines(errFileName);
                    var cgMapping = env.ServiceProvider.GetService<ICodegenLineNumberMapping>().AsMapping();
                    IAsmMessageFilter filter = null;
                    filter = new AsmMessageFilterKeepClientAsm(new AsmMessageFilterNoWarning(), cgMapping);
                    filter = new NY6SRAMExhaustAsmMessageFilter(filter);
                    if (!config.ShowAssemblerError)
                    {
                        filter = new AsmMessageFilterHideAll(filter);
                    }
                    filter = new AsmMessageFilterRecovery(filter);

                    var messages = filter.Filter(lines, env.ServiceProvider);
                    foreach (QCodeMessage message in messages)
                    {
                        comp_result.AddMessage(message);
                        if (BuildMessageAdded != null)
                        {
                            BuildMessageAdded(message.Location, MessageSeverity.Error, message.Message);
                        }
                    }
                    if (messages.Any())
                    {
                        comp_result.Result = CompileResultCode.TaskFail;
                        return handleError(messageProvider.GetMessage(QCodeLogId.ERR_MSG_FOUND), comp_result);
                    }
                }
                #endregion


                if (cancel.IsCancellationRequested)
                {
                    buildingResult.Result = CompileResultCode.Cancelled;
                    return handleCancel(buildingResult);
                }
                #region Analyze *.rom for ROM overflow
                // Final ROM check with the same rules and the same first-pass body limits as after
                // the first run.
                romFileName = Path.ChangeExtension(targetFileName, ".rom");
                if (File.Exists(romFileName))
                {
                    var ProramRomSizeInWord = 0;
                    var DataRomSizeInWord = 0;
                    var MaxRomSizeInWord = mask_rom.RomSizeInWord;
                    var MaxProgramRomSizeInWord = MaxRomSizeInWord;
                    if (MaxProgramRomSizeInWord > IOUtils.Unit.Size64KB)
                    {
                        MaxProgramRomSizeInWord = IOUtils.Unit.Size64KB;
                    }
                    if (!readRomFileContent(romFileName,
                        out ProramRomSizeInWord, out DataRomSizeInWord))
                    {
                        buildingResult.Result = CompileResultCode.TaskFail;
                        return handleError(messageProvider.GetMessage(QCodeLogId.ERR_ANALYZE_ROM), buildingResult);
                    }
                    // add memory information
                    buildingResult.ProgramRomSizeInWord = ProramRomSizeInWord;
                    buildingResult.DataRomSizeInWord = DataRomSizeInWord;
                    buildingResult.MaxRomSizeInWord = MaxRomSizeInWord;
                    buildingResult.MaxProgramRomSizeInWord = MaxProgramRomSizeInWord;
                    string lstFileName = Path.ChangeExtension(targetFileName, ".lst");
                    collectRomUsageInfo(buildingResult, env.ServiceProvider, lstFileName);
                    // inject recommend body
                    injectRecommendBody(env.CurrentProgram.Body, env.ServiceProvider, buildingResult);

                    if (ProramRomSizeInWord + DataRomSizeInWord > MaxRomSizeInWord)
                    {
                        var over_size = ProramRomSizeInWord + DataRomSizeInWord - MaxRomSizeInWord;
                        var str = string.Format(messageProvider.GetMessage(QCodeLogId.OVER_MAX_ROM), over_size);
                        buildingResult.Result = CompileResultCode.ResourceOverMax;
                        return handleError(str, buildingResult);
                    }
                    else if (ProramRomSizeInWord > MaxProgramRomSizeInWord)
                    {
                        var str = messageProvider.GetMessage(QCodeLogId.OVER_MAX_PROGRAM_ROM);
                        buildingResult.Result = CompileResultCode.ResourceOverMax;
                        return handleError(str, buildingResult);
                    }
                }
                #endregion Analyze *.rom for ROM overflow

                // The deliverable .bin sits next to the source, so demo.qc gives demo.bin. It is a
                // separate file from the assembler's .bin in the building directory.
                string riff_file_name = Path.ChangeExtension(filename, ".bin");
                try
                {
                    string bin_file_name = Path.ChangeExtension(targetFileName, ".bin");
                    // When both paths are the same, the assembler's file is already in place, so
                    // nothing is deleted or rewritten.
                    if (!riff_file_name.Equals(bin_file_name))
                    {
                        if (File.Exists(riff_file_name))
                        {
                            File.Delete(riff_file_name);
                        }
                        // AnnexationToolInformation writes the deliverable from the assembler's
                        // .bin together with these two tool-information lines.
                        var annex_info = new string[] {
                            String.Format("{0} {1}", "Quaneno.QCode.Compiler.NY6", "1.32.0.32323"),
                            String.Format("{0}.FwKernel {1}", "Quaneno.QCode.Compiler.NY6", "7.50 [Build 230831.00]")
                        };
                        BinFileManager.AnnexationToolInformation(Path.ChangeExtension(targetFileName, ".bin"), riff_file_name, annex_info);
                    }
                }
                catch (Exception)
                {
                    // Any failure while deleting or writing the deliverable ends the build as an
                    // internal error.
                    return handleError(messageProvider.GetMessage(QCodeLogId.BIN_FILE_CANNOT_ACCESS), new NY6BuildingResult() { Result = CompileResultCode.InternalError });
                }

                // SPI flash outputs are derived from the deliverable .bin. A null result means the
                // program has no SPI file or nothing was converted for it.
                var extraResult = processSpiFiles(program.Context.ServiceProvider, program.SpiFile, riff_file_name);
                if (extraResult != null)
                {
                    buildingResult.InjectExtraResult(typeof(ISpiFlashBuildingResult), extraResult);
                }

                // The checklist HTML is written beside the deliverable, with the resolved client
                // name forced into it.
                if (config.GenerateChecklist)
                {
                    CheckListConfig NV_cfg = new CheckListConfig(null);
                    NV_cfg.ForceClientName = client_name;
                    HtmlManager.GenerateHtml(riff_file_name, Path.ChangeExtension(riff_file_name, ".htm"), NV_cfg);
                }
                // Messages collected on the result are replayed with their own severities before
                // completion is raised.
                buildingResult.Result = CompileResultCode.OK;
                reportProgress(100);
                foreach(var m in buildingResult.Messages){
                    BuildMessageAdded?.Invoke(m.Location, m.Severity, m.Message);
                }
                BuildCompleted?.Invoke(buildingResult);
                return buildingResult;
            }
            catch (Exception ex)
            {
                // An unexpected exception becomes an internal error whose message carries the
                // stack trace. The finally block still runs.
                string str = string.Format(messageProvider.GetMessage(QCodeLogId.UNEXPECTED_EXCEPTION), ex.StackTrace);
                return handleError(str, new NY6BuildingResult() { Result = CompileResultCode.InternalError });
            }
            finally
            {
                // Cleanup runs on every exit, but only when intermediates are not kept.
                if (!config.KeepIntermediateFiles)
                {
                    // Directories in the list are removed recursively and files are deleted. A
                    // failure on any entry is ignored so the rest are still attempted.
                    workingFiles.Add(Path.Combine(Path.GetDirectoryName(targetFileName), "UserRam.h"));
                    foreach (string name in workingFiles)
                    {
                        try
                        {
                            FileAttributes att = File.GetAttributes(name);
                            if (att.HasFlag(FileAttributes.Directory))
                            {
                                IOUtils.SafeDeleteDirectory(name);
                            }
                            else
                            {
                                File.Delete(name);
                            }
                        }
                        catch
                        {
                        }
                    }
                    // Deletes every file in the building directory that shares the assembly file's
                    // base name and has one of these extensions.
                    var exts = new string[] {
                        ".asm", ".err", ".tmp", ".hex",".lst", ".mdg"
                        , ".rom", ".bin", ".elf", ".fpga", ".fpga2", ".o", ".cb"
                    }.Select(o =>
                        Path.Combine(Path.GetDirectoryName(targetFileName),
                            Path.GetFileNameWithoutExtension(targetFileName) + o));
                    foreach (string name in exts)
                    {
                        try
                        {
                            File.Delete(name);
                        }
                        catch
                        {

                        }
                    }
                    // The building directory itself is removed only when it lies under the system
                    // temp path, compared case-insensitively.
                    if(config.BuildingDirectory.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
                    {
                        IOUtils.SafeDeleteDirectory(config.BuildingDirectory);
                    }
                    // Only a session created by this build is cleaned up and its pool folder
                    // deleted. Errors here are swallowed.
                    if (singleSession)
                    {
                        try
                        {
                            config.ResourceSession.Cleanup();
                            Directory.Delete(resourcePoolPath);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the recommended-body service for a different mask ROM, given this build's sizes and
        /// usage. If one is found, it is attached as an IRecommendedBodyResult; otherwise the
        /// result is left unchanged. buildBody calls this after collectRomUsageInfo, so the sizes
        /// on the result are already filled in.
        /// </summary>
        private void injectRecommendBody(Quaneno.Core.IMaskRom body, IServiceContainer provider, NY6BuildingResult result)
        {
            IMaskRom recommend;
            if (!provider.GetService<IRecommendedBodyService>().TryFind(body,result, provider, out recommend))
            {
                return;
            }

            RecommendedBodyExtraResult extra = new RecommendedBodyExtraResult();
            extra.Body = recommend;
            result.Inject(typeof(IRecommendedBodyResult), extra);
        }

        /// <summary>
        /// Deletes earlier deliverables next to the source, such as demo.bin, demo_SPI_NY.bin,
        /// demo_Pack.bin and demo.htm, before a new pass writes anything.
        /// </summary>
        private void cleanOldResultFiles(IErrorCollect ec, string sourceFileName)
        {
            foreach (var ext in new string[] { ".bin", ".htm", "_SPI.bin", "_SPI_NY.bin", "_Pack.bin", "_SPI_NY.htm" })
            {
                string file = Path.Combine(
                    Path.GetDirectoryName(sourceFileName),
                    Path.GetFileNameWithoutExtension(sourceFileName) + ext);
                if (File.Exists(file))
                {
                    Util.Utility.SafeDeleteFile(file);
                }
            }
        }
        /// <summary>
        /// Turns the converted SPI flash data into deliverables beside the program .bin. demo.bin
        /// yields demo_SPI_NY.bin (a copy of the converted file), demo_Pack.bin (program and SPI
        /// data packed together), demo_SPI.bin (raw SPI data) and demo_SPI_NY.htm. It then returns
        /// a result with the used size, the maximum size and per-resource usage.
        /// </summary>
        private IExtraResult processSpiFiles(IServiceProvider provider, QCodeSpiFlashFile file, string programBinFileName)
        {
            if (file == null)
            {
                return null;
            }
            // The converted-result service is indexed by the SPI file. A null entry means no
            // conversion result exists for it.
            var spiInfo = provider.GetService<Services.IConvertedResultService>()[file];

            if (spiInfo == null)
            {
                return null;
            }

            string spiBinFileName = Path.Combine(Path.GetDirectoryName(programBinFileName), Path.GetFileNameWithoutExtension(programBinFileName) + "_SPI_NY.bin");
            // Any earlier copy is deleted first, because File.Copy without overwrite throws when
            // the target exists.
            if (File.Exists(spiBinFileName))
            {
                File.Delete(spiBinFileName);
            }
            File.Copy(spiInfo.TargetFileName, spiBinFileName);

            string packFileName = Path.Combine(Path.GetDirectoryName(programBinFileName),
                Path.GetFileNameWithoutExtension(programBinFileName) + "_Pack.bin");
            BinFileManager.BinFileSPIDataChange(programBinFileName, spiBinFileName, packFileName);

            string spibinFileName = Path.Combine(Path.GetDirectoryName(programBinFileName),
                Path.GetFileNameWithoutExtension(programBinFileName) + "_SPI.bin");
            BinFileManager.ExportRawDataSPIBinFile(spiBinFileName, spibinFileName);

            CheckListConfig NV_cfg = new CheckListConfig(null);
            HtmlManager.GenerateHtml(spiBinFileName, Path.ChangeExtension(spiBinFileName, ".htm"), NV_cfg);

            var buildingResult = new SpiFlashBuildingResult();
            // The used size is the byte length of the raw _SPI.bin. A configured maximum of zero
            // falls back to SpiFlashBuildingResult.CalcMax of that size.
            buildingResult.UsedSpiSizeInByte = (int)(new FileInfo(spibinFileName)).Length;
            if (spiInfo.MaxSpiFlashSize != 0)
            {
                buildingResult.MaxSpiSizeInByte = (int)spiInfo.MaxSpiFlashSize;
            }
            else
            {
                buildingResult.MaxSpiSizeInByte = SpiFlashBuildingResult.CalcMax((int)buildingResult.UsedSpiSizeInByte);
            }


            Option<Dictionary<string, long>> struSubArea;
            // Per-resource sizes come from the ResourcesInformation option of _SPI_NY.bin. Each
            // name and byte count becomes one usage entry.
            BinFileManager.Read(spiBinFileName).BinFile.TryGetOption(OptionItem.ResourcesInformation, out struSubArea);
            foreach(var kv in struSubArea.Value)
            {
                RomUsage usage = new RomUsage();
                usage.DisplayName = kv.Key;
                usage.SetRomSizeInByte(kv.Value);
                buildingResult.AddRomUsage(usage);
            }
            
            return buildingResult;
        }

        /// <summary>
        /// Progress goes out only through ProgressChanged. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        private void reportProgress(int p)
        {
            ProgressChanged?.Invoke(p);
        }
        /// <summary>
        /// Used by the generation passes. The optional object is logged through its ToString after
        /// the progress value is sent.
        /// </summary>
        private void reportProgress(int p, object message)
        {
            ProgressChanged?.Invoke(p);
            if (message != null)
            {
                LogMessage?.Invoke(message.ToString());
            }
        }
        /// <summary>
        /// Returns its argument unchanged, so callers keep working on the same instance.
        /// </summary>
        private NY6BuildingResult fetchBuildingResult(NY6BuildingResult compileResult)
        {
            return compileResult;
        }

        /// <summary>
        /// Runs one code-generation pass into env and returns the builder's result. It sets the
        /// user RAM addresses from the config, installs a fresh program and its services, and
        /// removes old deliverables unless intermediates are kept. It also refreshes
        /// supportCbDefined for the assembler run that follows, then calls AsmBuilder. The kernel
        /// is extracted afterwards.
        /// </summary>
        private NY6BuildingResult generateAsm(
            string filename,
            QCodeBuildConfig config,
            BuildEnvironment env,
            IProgressHandler progress,
            bool outputLogMessage,
            CancellationToken cancel)
        {
            // compile
            CompileOption compile_option = 0;
            // Generation always cleans up its own intermediates and always requests assembly
            // output, whatever KeepIntermediateFiles says.
            compile_option |= CompileOption.CLEANUP_INTERMEDIATE;
            if (config.UseBuiltinKernel)
            {
                compile_option |= CompileOption.KERNEL;
            }
            compile_option |= CompileOption.GEN_ASM;
            // On the first pass these are whatever the config already holds. On the second pass
            // they are the addresses read from the listing, with -1 for any label not found.
            env.SetNY6UserRamStartAddress(config.NY6UserRamStartAddresses.Item1,
                config.NY6UserRamStartAddresses.Item2,
                config.NY6UserRamStartAddresses.Item3,
                config.NY6UserRamStartAddresses.Item4,
                config.NY6UserRamStartAddresses.Item5,
                config.NY6UserRamStartAddresses.Item6);

            // Each pass creates a fresh program and makes it current, so later reads of
            // env.CurrentProgram in buildBody see the second pass's program.
            QCodeProgram p = new QCodeProgram();
            env.CurrentProgram = p;
            // Services are set again on every pass, with the caller's instances registered last.
            env.ServiceProvider.Set(typeof(Quaneno.QCode.Compiler.Resources.IResourceSlotProvider),
                new Quaneno.QCode.Compiler.Resources.FolderResourceSlotProvider(resourcePoolPath));
            env.ServiceProvider.Set(typeof(IMessageProvider),
                messageProvider);
            env.ServiceProvider.Set(typeof(ICompileConfig),
                config);
            foreach (var item in config.ServiceInstance)
            {
                env.ServiceProvider.Set(item.Item1, item.Item2);
            }
            p.Context = env;
            p.Messages = new MessageCollector(messageProvider);

            if (!config.KeepIntermediateFiles)
            {
                var ec = env.ServiceProvider.GetService<IErrorCollect>();
                cleanOldResultFiles(ec, filename);
            }
            // Runs before each assembler run. When the feature is supported, it is also recorded
            // in the program config service.
            supportCbDefined = checkNyasmFunction(env.ServiceProvider);
            AsmBuilder builder = new AsmBuilder();
            builder.ProgramRomOver16k = config.ProgramRomOver16k;
            // On the first pass the handler is used as given. On the second pass it is wrapped in
            // a MessageFilterProgressHandler.
            if (outputLogMessage)
            {
                builder.ProgressHandler = progress;
            }
            else
            {
                builder.ProgressHandler = new MessageFilterProgressHandler(progress);
            }
            NY6BuildingResult result = builder.Build(filename, env) as NY6BuildingResult;
            // The kernel is extracted only when the build succeeded and resources are being
            // generated.
            if (result.Result == CompileResultCode.OK && env.GenerateResources)
            {
                extractKernel(filename, env.ServiceProvider);
            }
            return result;
        }

        private IMessageProvider createMessageProvider(string lang)
        {
            // Converts the config's language string with LangUtil before creating the message
            // provider.
            return new Quaneno.QCode.Compiler.Service.details.MessageProvider(LangUtil.ConvertToLang(lang));
        }

        /// <summary>
        /// Scans the listing for constants named L_PG0_VarStart through L_PG5_VarStart, ignoring
        /// case, and returns their values in page order. A line such as "L_PG2_VarStart constant
        /// 1a0" sets the third item from the hex text with a 0x prefix added. A label that never
        /// appears stays -1, and a later match for the same name overwrites an earlier one. A
        /// missing file throws, which buildBody's catch turns into an internal error.
        /// </summary>
        private System.Tuple<int, int, int, int, int, int> retrieveUserRamRange(string lstFileName)
        {
            int varStart0 = -1;
            int varStart1 = -1;
            int varStart2 = -1;
            int varStart3 = -1;
            int varStart4 = -1;
            int varStart5 = -1;

            // The value must be hex digits following the word constant, separated by spaces or
            // tabs. The name group captures the page number for the comparisons below.
            Regex rg = new Regex(@"(?<name>L_PG[012345]_VarStart)[ \t]+constant[ \t]+(?<value>[0-9a-f]+)", RegexOptions.IgnoreCase);
            string line = string.Empty;
            using (StreamReader sr = new StreamReader(new FileStream(lstFileName, FileMode.Open, FileAccess.Read)))
            {
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    var matches = rg.Matches(line);
                    foreach(Match m in matches){
                        if (m.Success)
                        {
                            var name = m.Groups["name"].Value;
                            var value = StringUtils.ParseInteger("0x" + m.Groups["value"].Value,0x400);
                            // Names are compared case-insensitively, matching the regex's
                            // IgnoreCase option.
                            if (string.Compare(name, "l_pg0_varstart", true) == 0)
                            {
                                varStart0 = value;
                            }
                            else if (string.Compare(name, "l_pg1_varstart", true) == 0)
                            {
                                varStart1 = value;
                            }
                            else if (string.Compare(name, "l_pg2_varstart", true) == 0)
                            {
                                varStart2 = value;
                            }
                            else if (string.Compare(name, "l_pg3_varstart", true) == 0)
                            {
                                varStart3 = value;
                            }
                            else if (string.Compare(name, "l_pg4_varstart", true) == 0)
                            {
                                varStart4 = value;
                            }
                            else if (string.Compare(name, "l_pg5_varstart", true) == 0)
                            {
                                varStart5 = value;
                            }
                        }
                    }
                }
            }

            return new System.Tuple<int, int, int, int, int, int>(varStart0, varStart1, varStart2, varStart3, varStart4, varStart5);
        }


        /// <summary>
        /// Forwards the message to LogMessage and raises no progress event.
        /// </summary>
        private void onProgressChanged(int progress, string message)
        {
            LogMessage?.Invoke(message);
        }



        /// <summary>
        /// Used when generation returns failure messages. Each message keeps its own severity. Like
        /// the string overload, it logs the ERR_ANALYZE_ROM text, sets progress to 100 and raises
        /// BuildCompleted.
        /// </summary>
        private NY6BuildingResult handleError(IEnumerable<QCodeMessage> qCodeMessages, NY6BuildingResult result)
        {
            if (BuildMessageAdded != null)
            {
                foreach (QCodeMessage message in qCodeMessages)
                {
                    BuildMessageAdded(message.Location, message.Severity, message.Message);
                }
            }

            LogMessage?.Invoke(messageProvider.GetMessage(QCodeLogId.ERR_ANALYZE_ROM));
            reportProgress(100);
            BuildCompleted?.Invoke(result);
            return result;
        }
        /// <summary>
        /// Adds the text to the result as a BUILD_ERROR with no source location, then raises it as
        /// an error before completing the build at progress 100.
        /// </summary>
        private NY6BuildingResult handleError(string message, NY6BuildingResult result)
        {
            result.Msgs.Add(new QCodeError(Location.NO_LOCATION, message,
                QCodeErrorId.BUILD_ERROR));
            BuildMessageAdded?.Invoke(Location.NO_LOCATION, MessageSeverity.Error, message);            
            LogMessage?.Invoke(messageProvider.GetMessage(QCodeLogId.ERR_ANALYZE_ROM));
            reportProgress(100);
            BuildCompleted?.Invoke(result);
            return result;
        }
        /// <summary>
        /// Raises the cancel text as a warning and a log line, sets progress to 100 and completes
        /// the build with the given result.
        /// </summary>
        private NY6BuildingResult handleCancel(NY6BuildingResult result)
        {
            string canceled = messageProvider.GetMessage(QCodeLogId.CANCELED);
            BuildMessageAdded?.Invoke(Location.NO_LOCATION, MessageSeverity.Warning, canceled);
            LogMessage?.Invoke(canceled);
            reportProgress(100);
            BuildCompleted?.Invoke(result);
            return result;
        }

        /// <summary>
        /// Reads ROM totals from the .rom file, which is read as an INI file. Program size is the
        /// PROM Total. Data size is the DROM Total minus the PROM Total, because DROM Total holds
        /// the combined size. A missing key reads as "0".
        /// </summary>
        private bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
        {
            if (!File.Exists(romFileName))
            {
                ProgramRomSizeInWord = 0;
                DataRomSizeInWord = 0;
                return false;
            }
            string strDefaultValue = "0";

            StringBuilder stbProgramTotal = new StringBuilder(255);
            StringBuilder stbDataTotal = new StringBuilder(255);
            StringBuilder stbOverDataRom = new StringBuilder(255);
            // Each value is read into a 255-character buffer. Longer values are cut to fit.
            IniFile.GetPrivateProfileString("PROM", "Total", strDefaultValue, stbProgramTotal, 255, romFileName);
            ProgramRomSizeInWord = StringUtils.ParseInteger(stbProgramTotal.ToString(), 0x400);

            IniFile.GetPrivateProfileString("DROM", "Total", strDefaultValue, stbDataTotal, 255, romFileName);
            int totalRomSizeInWord = StringUtils.ParseInteger(stbDataTotal.ToString(), 0x400);
            // A PROM Total of 4000 and a DROM Total of 10000 give 6000 data words.
            DataRomSizeInWord = totalRomSizeInWord - ProgramRomSizeInWord;

            IniFile.GetPrivateProfileString("OTHER", "OVERDROM", strDefaultValue, stbOverDataRom, 255, romFileName);
            // When OVERDROM holds this text, compared case-insensitively, 8 words are added to the
            // data size, so 6000 becomes 6008.
            if (string.Compare(stbOverDataRom.ToString(), "No ROM space for checksum data", true) == 0)
            {
                DataRomSizeInWord += 8;
            }
            return true;
        }

        private void collectRomUsageInfo(BuildingResultImpl result, IServiceProvider provider, string lstFileName)
        {
            if (!File.Exists(lstFileName))
            {
                return;
            }
            var romUsages = new RomUsageResult();
            // Totals come from the sizes buildBody has just set on the result, so this must run
            // after those assignments.
            romUsages.SetRomSizeInWord(result.DataRomSizeInWord,
                result.ProgramRomSizeInWord, result.MaxProgramRomSizeInWord, result.MaxRomSizeInWord);
            result.Inject(typeof(IRomUsageResult), romUsages
                );
            var addMapService = provider.GetService<INyasmRomMarkService>();

            // Matches whole lines such as "MAIN_@@START Label 1A2B". Group 1 is the label and
            // group 3 is its hex address.
            Regex rg = new Regex(@"^([\w@]+_(@@START|@@END))\s+Label\s+(\w+)$", RegexOptions.IgnoreCase);
            var lines = File.ReadAllLines(lstFileName);
            foreach (string line in lines)
            {
                var match = rg.Match(line);
                if (match.Success)
                {
                    var labelName = match.Groups[1].Value;
                    var labelType = match.Groups[3].Value;
                    var address = StringUtils.ParseInteger("0x" + labelType, 0x400);
                    addMapService.SetLabelAddress(labelName,address);
                }
            }
            

            // Fixed bank order: client, program, then built-in kernel. Each bank lists only the
            // sub-types given for it in the switch.
            foreach (var type in new ResourceType[] {
                ResourceType.CLIENT_BANK
                ,ResourceType.PROGRAM_BANK
                ,ResourceType.BUILTIN_KERNEL_BANK}
            )
            {
                IEnumerable<ResourceType> sub_types = new ResourceType[0];
                switch (type)
                {
                    case ResourceType.CLIENT_BANK:
                        sub_types = new ResourceType[] { ResourceType.CLIENT_CODE };
                        break;
                    case ResourceType.PROGRAM_BANK:
                        sub_types = new ResourceType[] {
                            ResourceType.HELPER_CODE
                            ,ResourceType.PREDEFINE_ACT_CODE
                            ,ResourceType.PREDEFINE_GROUP_CODE};
                        break;
                    case ResourceType.BUILTIN_KERNEL_BANK:
                        sub_types = new ResourceType[] {
                            ResourceType.BUILTIN_KERNEL_CODE
                            ,ResourceType.FUNC_INIT_CODE};
                        break;

                }
                // Only the first mark of each bank type is used. A bank with no mark adds no entry
                // and none of its sub-types either.
                var @base = addMapService.AllItems.FirstOrDefault(item => item.Type == type);
                if (@base != null)
                {
                    var usageBase = new RomUsage();
                    usageBase.DisplayName = @base.DisplayName;
                    usageBase.SetRomSizeInWord(@base.SizeInWord);
                    romUsages.AddUsage(usageBase);

                    foreach (var item in addMapService.AllItems.Where(item => sub_types.Contains(item.Type)))
                    {
                        var usage_item = new RomUsage();
                        usage_item.DisplayName = item.DisplayName;
                        usage_item.SetRomSizeInWord(item.SizeInWord);
                        usageBase.Add(usage_item);
                    }
                }

            }
        }

        /// <summary>
        /// Name passed to the assembler as the tool name. The config's ApplicationName wins.
        /// Otherwise the product-name attribute of the entry assembly is used, and a fixed default
        /// applies when there is no entry assembly or no such attribute.
        /// </summary>
        private string getToolName(QCodeBuildConfig config)
        {
            if (!string.IsNullOrEmpty(config.ApplicationName))
            {
                return config.ApplicationName;
            }
            var asm = System.Reflection.Assembly.GetEntryAssembly();
            if (asm != null)
            {
                var attributes = asm.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    var single_obj = attributes[0] as QuanenoProductNameAttribute;
                    if (single_obj != null)
                    {
                        return single_obj.ProductName;
                    }
                }
            }
            return "Q-Code_NY6 1.00";
        }

        /// <summary>
        /// Runs KernelExtractor for the source file against the build's services. generateAsm calls
        /// it only after a successful pass with resource generation enabled.
        /// </summary>
        private void extractKernel(string qcFileName, IServiceProvider provider)
        {
            var processor = new KernelExtractor(qcFileName);
            processor.Execute(provider);
        }

        /// <summary>
        /// Checks a fresh NyasmTool for the CONFIGBLOCK_PREDEFINE feature. If the tool is installed
        /// and reports that feature, NYASM_CB_DEFINE is set in the program config service and the
        /// method returns true; otherwise it returns false and sets nothing.
        /// </summary>
        private bool checkNyasmFunction(IServiceProvider provider)
        {
            NyasmTool nyasm = new NyasmTool();
            if (nyasm.HasInstalled() &&
                nyasm.GetSuportFunction().Contains(ToolFunction.CONFIGBLOCK_PREDEFINE))
            {
                provider.GetService<IProgramConfigService>().Set(Model.ConfigId.NYASM_CB_DEFINE);
                return true;
            }
            else
            {
                return false;
            }

        }
    }
}
