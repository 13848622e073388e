 /*
  * Compiles a source file into a .bin by generating an assembly file with AsmBuilder, running the
  * external nyasm assembler, reading its .rom, .err and .lst outputs, and annexing tool
  * information to the final binary. Build stores the cancellation token and buildBody2 runs the
  * pipeline. generateAsm replaces the shared context field, which later steps read for CbFileName,
  * ServiceProvider and CurrentProgram, so it must run before any of those reads. If the first
  * pass's program ROM reaches 0x4000 words, the asm is regenerated with ProgramRomOver16k set and
  * assembled again. Each return reports progress 100 and raises BuildCompleted.
  */
 using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Reflection;
 using System.Threading;
 using Quaneno.QCode;
 using Quaneno.QCode.Syntax;
 using Quaneno.QCode.Compiler.NY45.Model;
 using Quaneno.QCode.Compiler.NY45.Processors;
 using IO = System.IO;
 using Quaneno.Resources;
 using Quaneno.Core;
 using Quaneno.Tools;
 using Quaneno.Tools.Nyasm;
 using Quaneno.QCode.Compiler;
 using Quaneno.QCode.Compiler.NY45.Resources;
 using Quaneno.QCode.Compiler.CodeGen;
 using Quaneno.QCode.Compiler.Service;
 using Quaneno.QCode.Compiler.Resources;
 using Quaneno.QCode.Compiler.Util;
 using Quaneno.Bin;
 using Quaneno.Bin.Html;
 using System.Text.RegularExpressions;
 using System.Text;
 using Quaneno.QCode.Compiler.NY45.Services;
 
 namespace Quaneno.QCode.Compiler.NY45
 {
     /// <summary>
     /// A class that contain complete compiling steps.
     /// ///  Step 1. Generate ASM file.
     ///     Call AsmBuilder to analyze source file and generate ASM document.
     /// ///  Step 2. Examine errors.
     ///     If no error is found then go to Step 3, 
     ///     otherwise report error.
     /// ///  Step 3. Invoke NYASM.EXE to generate BIN files.
     /// ///  Step 4. Handle the output result.
     ///     If found program rom is over 16k, then go to Step 5,
     ///     otherwise go to Step 8.
     /// ///  Step 5. ReGenerate ASM file.
     ///     Call AsmBuilder to regenerate AsmDocument with ProgramRomOver16k flag true.
     /// ///  Step 6. Examimne errors.
     ///     If errors are found then report them,
     ///     otherwise invoke NYASM.EXE again.
     /// Step 7. Handle the output result.
     ///     If assembler errors are found or the rom is too large, report error,
     ///     otherwise go to Step 8.
     /// ///  Step 8. Annex generated bin file with tool information
     ///     If bin file is successful generated then return result,
     ///     otherwise report error.
     /// </summary>
     internal class QCodeBuilderNY45 : MarshalByRefObject, ICompiler
     {
         /// <summary>
         /// BuildCompleted carries the final result. BuildMessageAdded relays located compiler and
         /// assembler messages, ProgressChanged carries a 0 to 100 percentage and LogMessage
         /// carries plain log text.
         /// </summary>
         public event Action<IBuildingResult> BuildCompleted;
         public event QCodeMessageEventHandler BuildMessageAdded;
         public event QCodeBuildProgressEventHandler ProgressChanged;
         public event QCodeBuildLogEventHandler LogMessage;
 
         /// <summary>
         /// The token is kept in the cancel field and is polled only between stages, so a request
         /// made while nyasm runs takes effect after it exits.
         /// </summary>
         public IBuildingResult Build(string filename, ICompileConfig config, ICancellationTokenSource cancelSource)
         {
             cancel = cancelSource.Token;
             return buildBody(filename, config);
         }
 
         private BuildingResultImpl buildBody(string filename, ICompileConfig cfg)
         {
             // Wraps the generic config in the NY45 config; the rest of the build mutates this
             // wrapper (ProgramRomOver16k, ResourceSession), not the caller's object.
             QCodeBuildConfigNY45 config = new QCodeBuildConfigNY45(cfg);
             return buildBody2(filename, config);
         }
 
         private BuildingResultImpl buildBody2(string filename, QCodeBuildConfigNY45 config)
         {
             // Set only from the first pass's .rom file; it alone decides whether the second pass
             // runs.
             bool isOver16k = false;
             var resourceSession = config.ResourceSession;
 
             // Must be assigned before anything else, because handleError, handleMessages and
             // handleCancel all read messages through this field.
             messageProvider = createMessageProvider(config);
 
             reportProgress(0);
             IToolInfo nyasmInfo;
             // Fails with ConfigurationError when nyasm tool info is not registered or its version
             // compares below 2.23. This return is outside the try, so the finally cleanup does
             // not run and no files exist yet.
             if (!ToolInfoManager.TryGetInfo(Quaneno.Tools.ToolId.Nyasm, out nyasmInfo) ||
                 (nyasmInfo.Version.CompareTo(2, 23) < 0))
             {
                 return handleError(messageProvider.GetMessage(QCodeErrorId.NYASM_VERSION_NOT_MATCH),
                     new BuildingResultImpl { Result = CompileResultCode.ConfigurationError });
             }
 
 
             // Defaults to the qc_session folder under the temp path. With KeepIntermediateFiles
             // it moves to _obj under the building directory. generateAsm hands this folder to
             // FolderResourceSlotProvider.
             resourcePoolPath = IO.Path.Combine(IO.Path.GetTempPath(), SESSION_FOLDER);
             if (config.KeepIntermediateFiles)
                 resourcePoolPath = IO.Path.Combine(config.BuildingDirectory, "_obj");
 
 
             CompileOption asmOption = 0;
             if (!config.KeepIntermediateFiles)
                 asmOption |= CompileOption.GarbageCollection;
 
             if (config.UseBuiltinKernel)
                 asmOption |= CompileOption.Freeware;
 
             // A random base name in the building directory. Every nyasm output (.rom, .err, .lst,
             // .bin) is located by changing this name's extension, and cleanup deletes by the same
             // base name.
             string asmFileName = IO.Path.Combine(config.BuildingDirectory, IO.Path.ChangeExtension(IO.Path.GetRandomFileName(), ".asm"));
 
             var garbageFiles = new List<string>();
             try
             {
                 // First pass: AsmBuilder progress is mapped into the 3 to 40 range, and log text
                 // is passed through because outputLogMessage is true.
                 var asmResult =
                     generateAsm(filename, asmFileName, config,
                                 new RangeProgressHandler(new RelayProgressHandler((p, o) => { reportProgress(p, o); }), 3,
                                                          40), true);
 
                 garbageFiles.AddRange(asmResult.garbageFiles);
 
                 // All first-pass messages are forwarded, warnings included, before the result
                 // code is checked.
                 foreach (var msg in asmResult.Messages)
                 {
                     if (BuildMessageAdded != null)
                         BuildMessageAdded(msg.Location, msg.Severity, msg.Message);
                 }
 
                 // handleMessages only logs and finishes; the messages were already forwarded by
                 // the loop above.
                 if (asmResult.Result != CompileResultCode.Ok)
                 {
                     return handleMessages(asmResult.Messages, asmResult);
                 }
 
                 if (cancel.IsCancellationRequested)
                 {
                     return handleCancel(new BuildingResultImpl { Result = CompileResultCode.Cancel });
                 }
 
                 var clientName = config.ClientName;
                 // A client name in the config overrides the one the asm result reports; null or
                 // empty falls back to the asm result's name.
                 if (string.IsNullOrEmpty(config.ClientName))
                 {
                     clientName = asmResult.ClientName;
                 }
                 // First assembler run: no HTML checklist, and the dialog follows the config. The
                 // config block file name comes from the context that generateAsm just built.
                 NyasmInvokeParameter paras = new NyasmInvokeParameter(asmFileName, clientName, getToolName(config))
                 {
                     GenerateHtml = false,
                     ShowDialog = config.ShowNYASMDialog,
                     OutputRiff = true,
                     DebugInfoFormat = 2,
                     ConfigBlockFileName = context.CbFileName,
                 } ;
 
                 // nyasm progress is mapped into the 40 to 65 range. A reported 0 is passed on as
                 // 1.
                 var progressHandler = new IncrementProgressHandler(
                     new RangeProgressHandler(new RelayProgressHandler((p, o) => { reportProgress(p); }), 40, 65), 10);
                 paras.ProgressChange += ((sender, progress) => progressHandler.ProgressChange
                     (progress.Progress == 0 ? 1 : progress.Progress));
 
                 // Definitions collected during asm generation are passed to the assembler as
                 // extra definitions.
                 foreach (var def in asmResult.CheckListDefinitions)
                 {
                     paras.ExtraDefinition.Add(def.Key, def.Value);
                 }
 
                 // WaitForExit blocks until the assembler finishes, so the .rom, .err and .lst
                 // files read below are complete.
                 nyasmInfo.Invoke(paras);
                 nyasmInfo.WaitForExit();
 
                 // fetchBuildingResult returns its argument, so result and asmResult are the same
                 // object here, and the sizes written to result are also visible through
                 // asmResult.
                 var result = fetchBuildingResult(asmResult);
 
                 string romFileName = IO.Path.ChangeExtension(asmFileName, ".rom");
                 // If nyasm wrote no .rom file, all size checks are skipped and isOver16k stays
                 // false.
                 if (IO.File.Exists(romFileName))
                 {
                     int ProgramRomSizeInWord = 0;
                     int DataRomSizeInWord = 0;
                     int maxProgramRomSize = asmResult.MaxRomSizeInWord;
                     int maxProgramRomSizeLowBound = maxProgramRomSize;
                     // 0x00010000 is 65536 words. With MaxRomSizeInWord 0x20000, program code
                     // alone is limited to 0x10000 while program plus data may reach 0x20000.
                     if (maxProgramRomSizeLowBound > 0x00010000) //if >64k, reset to 64k temporary.
                         maxProgramRomSizeLowBound = 0x00010000;
 
                     if (!readRomFileContent(romFileName, out ProgramRomSizeInWord, out DataRomSizeInWord))
                     //output the information about space used.
                     {
                         result.Result = CompileResultCode.ConfigurationError;
                         return handleError(messageProvider.GetMessage(QCodeLogId.BUILD_FAIL), result);
                     }
                     result.ProgramRomSizeInWord = ProgramRomSizeInWord;
                     result.MaxProgramRomSizeInWord = maxProgramRomSizeLowBound;
                     result.DataRomSizeInWord = DataRomSizeInWord;
                     result.MaxRomSizeInWord = asmResult.MaxRomSizeInWord;
 
                     //output hex file
                     string hexFileName = IO.Path.ChangeExtension(asmFileName, ".lst");
                     // Must come after the size fields are set, because collectRomUsageInfo copies
                     // them into its RomUsageResult.
                     collectRomUsageInfo(result, context.ServiceProvider, hexFileName);
                     var recommendedBody = getRecommendBody(context.CurrentProgram.Body, context.ServiceProvider, result);
                     if (recommendedBody != null)
                     {
                         result.Inject(typeof(IRecommendedBodyResult), recommendedBody);
                     }
 
                     // Example: program 0x3000 plus data 0x1200 is 0x4200 against a maximum of
                     // 0x4000, so overSize is 0x200 (512 words) and is formatted into the message.
                     if (ProgramRomSizeInWord + DataRomSizeInWord > maxProgramRomSize)
                     {
                         int overSize = ProgramRomSizeInWord + DataRomSizeInWord - maxProgramRomSize;
                         string msg = String.Format(messageProvider.GetMessage(QCodeLogId.ERR_MEMORY_OVERLOAD), overSize);
                         result.Result = CompileResultCode.CompilerError;
                         return handleError(msg, result);
                     }
 
                     // Checked against the clamped bound, so a total that fits can still fail when
                     // program code alone exceeds 64k words.
                     if (ProgramRomSizeInWord > maxProgramRomSizeLowBound)
                     {
                         string msg = String.Format(messageProvider.GetMessage(QCodeLogId.ERR_EXPECT_SMALLER_ROM));
                         result.Result = CompileResultCode.CompilerError;
                         return handleError(msg, result);
                     }
 
                     // 0x00004000 is 16384 words; reaching it exactly also triggers the second
                     // pass.
                     if (ProgramRomSizeInWord >= 0x00004000)
                     {
                         isOver16k = true;
                     }
 
                 }
 
                 // An .err file from the assembler is filtered before it is reported. Any message
                 // that survives the filter fails the build with ConfigurationError even when the
                 // ROM checks passed.
                 string errorFileName = IO.Path.ChangeExtension(asmFileName, ".err");
                 if (IO.File.Exists(errorFileName))
                 {
                     string[] errorContent = IO.File.ReadAllLines(errorFileName);
                     var asmLineNumberMapping = context.ServiceProvider.GetService<ICodegenLineNumberMapping>().AsMapping();
                     IAsmMessageFilter filter = null;
                     // The filter chain is built inside out: NoWarning is wrapped by
                     // KeepClientAsm, which is given the codegen line mapping. HideAll is added
                     // when ShowAssemblerError is off, and Recovery is always outermost.
                     filter = new AsmMessageFilterKeepClientAsm(new AsmMessageFilterNoWarning(), asmLineNumberMapping);
                     if (!config.ShowAssemblerError)
                         filter = new AsmMessageFilterHideAll(filter);
                     filter = new AsmMessageFilterRecovery(filter);
                     var messages = filter.Filter(errorContent, context.ServiceProvider);
 
                     foreach (var msg in messages)
                     {
                         asmResult.AddMessage(msg);
                         // Surviving assembler messages are always raised with Error severity,
                         // whatever their source.
                         if (BuildMessageAdded != null)
                             BuildMessageAdded(msg.Location, Quaneno.Core.MessageSeverity.Error, msg.Message);
                     }
                     if (messages.Any())
                     {
                         asmResult.Result = CompileResultCode.ConfigurationError;
                         return handleError(messageProvider.GetMessage(QCodeLogId.ERR_ASM_INVOKE_ERROR), asmResult);
                     }
                 }
 
                 if (cancel.IsCancellationRequested)
                 {
                     return handleCancel(new BuildingResultImpl { Result = CompileResultCode.Cancel });
                 }
 
                 // Second pass: ProgramRomOver16k is written into the config, and generateAsm
                 // copies it onto the new AsmBuilder. Progress stays in the 65 to 70 range, and
                 // log text is filtered because outputLogMessage is false.
                 if (isOver16k)
                 {
                     config.ProgramRomOver16k = isOver16k;
                     // The same asm file name is reused, so the second pass's outputs overwrite
                     // the first pass's files. The context field is also replaced.
                     asmResult =
                         generateAsm(filename, asmFileName, config,
                                     new RangeProgressHandler(new RelayProgressHandler((p, o) => { reportProgress(p, o); }),
                                                              65, 70), false);
                     garbageFiles.AddRange(asmResult.garbageFiles);
 
                     // Only Error-severity messages are forwarded on this pass; warnings were
                     // already shown by the first pass.
                     foreach (var msg in asmResult.Messages.Where(o => o.Severity == Quaneno.Core.MessageSeverity.Error))
                     {
                         if (BuildMessageAdded != null)
                             BuildMessageAdded(msg.Location, msg.Severity, msg.Message);
                     }
 
                     if (asmResult.Result != CompileResultCode.Ok)
                     {
                         return handleMessages(asmResult.Messages, asmResult);
                     }
 
                     if (cancel.IsCancellationRequested)
                     {
                         return handleCancel(new BuildingResultImpl { Result = CompileResultCode.Cancel });
                     }
 
                     // Second assembler run: the HTML checklist follows GenerateChecklist, no
                     // dialog is shown, and progress is mapped into the 70 to 95 range.
                     paras = new NyasmInvokeParameter(asmFileName, clientName, getToolName(config))
                     {
                         GenerateHtml = config.GenerateChecklist,
                         ShowDialog = false,
                         OutputRiff = true,
                         DebugInfoFormat = 2,
                         ConfigBlockFileName = context.CbFileName,
                     };
 
                     foreach (var def in asmResult.CheckListDefinitions)
                     {
                         paras.ExtraDefinition.Add(def.Key, def.Value);
                     }
 
                     progressHandler = new IncrementProgressHandler(
                         new RangeProgressHandler(new RelayProgressHandler((p, o) => { reportProgress(p); }), 70, 95), 10);
                     paras.ProgressChange += ((sender, progress) => progressHandler.ProgressChange
                         (progress.Progress == 0 ? 1 : progress.Progress));
 
                     nyasmInfo.Invoke(paras);
                     nyasmInfo.WaitForExit();
 
                     errorFileName = IO.Path.ChangeExtension(asmFileName, ".err");
                     if (IO.File.Exists(errorFileName))
                     {
                         string[] errorContent = IO.File.ReadAllLines(errorFileName);
                         var asmLineNumberMapping = context.ServiceProvider.GetService<ICodegenLineNumberMapping>().AsMapping();
                         IAsmMessageFilter filter = null;
                         filter = new AsmMessageFilterKeepClientAsm(new AsmMessageFilterNoWarning(), asmLineNumberMapping);
                         if (!config.ShowAssemblerError)
                             filter = new AsmMessageFilterHideAll(filter);
                         filter = new AsmMessageFilterRecovery(filter);
                         var messages = filter.Filter(errorContent, context.ServiceProvider);
                         foreach (var msg in messages)
                         {
                             asmResult.AddMessage(msg);
                             if (BuildMessageAdded != null)
                                 BuildMessageAdded(msg.Location, Quaneno.Core.MessageSeverity.Error, msg.Message);
                         }
                         if (messages.Any())
                         {
                             asmResult.Result = CompileResultCode.ConfigurationError;
                             return handleError(messageProvider.GetMessage(QCodeLogId.ERR_ASM_INVOKE_ERROR), asmResult);
                         }
                     }
 
                     if (cancel.IsCancellationRequested)
                     {
                         return handleCancel(new BuildingResultImpl { Result = CompileResultCode.Cancel });
                     }
 
                     romFileName = IO.Path.ChangeExtension(asmFileName, ".rom");
                     if (IO.File.Exists(romFileName))
                     {
                         int ProgramRomSizeInWord = 0;
                         int DataRomSizeInWord = 0;
                         int maxProgramRomSize = asmResult.MaxRomSizeInWord;
                         if (!readRomFileContent(romFileName, out ProgramRomSizeInWord, out DataRomSizeInWord)) //output the information about space used.
                         {
                             return handleError(messageProvider.GetMessage(QCodeLogId.BUILD_FAIL), new BuildingResultImpl { Result = CompileResultCode.ConfigurationError });
                         }
                         // Sizes are written into the first pass's result object, which is the one
                         // returned on success; MaxProgramRomSizeInWord is not reassigned here.
                         result.ProgramRomSizeInWord = ProgramRomSizeInWord;
                         result.DataRomSizeInWord = DataRomSizeInWord;
                         result.MaxRomSizeInWord = asmResult.MaxRomSizeInWord;
                         string hexFileName = IO.Path.ChangeExtension(asmFileName, ".lst");
                         collectRomUsageInfo(result, context.ServiceProvider, hexFileName);
                         var recommendedBody = getRecommendBody(context.CurrentProgram.Body, context.ServiceProvider, result);
                         if (recommendedBody != null)
                         {
                             result.Inject(typeof(IRecommendedBodyResult), recommendedBody);
                         }
 
                         int maxProgramRomSizeLowBound = maxProgramRomSize;
                         if (maxProgramRomSizeLowBound > 0x00010000) //if >64k, reset to 64k temporary.
                             maxProgramRomSizeLowBound = 0x00010000;
 
                         // The same limits as the first pass are applied to the second pass's ROM
                         // figures.
                         if (ProgramRomSizeInWord + DataRomSizeInWord > maxProgramRomSize)
                         {
                             int overSize = ProgramRomSizeInWord + DataRomSizeInWord - maxProgramRomSize;
                             string msg = String.Format(messageProvider.GetMessage(QCodeLogId.ERR_MEMORY_OVERLOAD), overSize);
                             return handleError(msg, new BuildingResultImpl());
                         }
 
                         if (ProgramRomSizeInWord > maxProgramRomSizeLowBound)
                         {
                             string msg = (messageProvider.GetMessage(QCodeLogId.ERR_EXPECT_SMALLER_ROM));
                             return handleError(msg, new BuildingResultImpl());
                         }
                     }
                 }
 
                 reportProgress(97);
 
                 // The final binary is named after the source file. The assembler's .bin next to
                 // the asm file is copied there with two tool-information lines annexed. Any
                 // failure here becomes InternalError carrying both paths and the stack trace.
                 string fileName = IO.Path.ChangeExtension(filename, ".bin");
                 try
                 {
                     // The old output is deleted first, so the annexed binary does not land on top
                     // of a stale file.
                     if (IO.File.Exists(fileName))
                         IO.File.Delete(fileName);
 
                     var commitInfo = new string[]{
                         string.Format("{0} {1}", "Quaneno.QCode.Compiler.NY45", "1.32.0.32323"),
                         string.Format("{0}.FwKernel {1}", "Quaneno.QCode.Compiler.NY45", "NY4 V6.80 [Build 042425.00]"),
                     };
                     BinFileManager.AnnexationToolInformation(IO.Path.ChangeExtension(asmFileName, ".bin"), fileName, commitInfo);
                 }
                 catch (Exception ex)
                 {
                     string message = asmFileName + "->" + fileName + "\n" + ex.Message + "\n" + ex.StackTrace;
                     return handleError(message, new BuildingResultImpl { Result = CompileResultCode.InternalError });
                 }
 
                 // The checklist HTML is produced from the final binary, with the resolved client
                 // name forced in.
                 if (config.GenerateChecklist)
                 {
                     CheckListConfig cfg2 = new CheckListConfig(null, Quaneno.Tools.ToolId.Unknown);
                     cfg2.ForceClientName = clientName;
                     HtmlManager.GenerateHtml(fileName, IO.Path.ChangeExtension(fileName, ".htm"), cfg2);
                 }
 
                 // On success the returned object is the first pass's asmResult, carrying the ROM
                 // sizes and any injected usage and recommendation results.
                 result.Result = CompileResultCode.Ok;
 
                 reportProgress(100);
 
                 if (BuildCompleted != null)
                 {
                     BuildCompleted(result);
                 }
                 return result;
             }
             catch (Exception ex)
             {
                 // Any exception not handled earlier becomes InternalError, with the stack trace
                 // formatted into the ERR_UNKNOWN message.
                 string message = String.Format(messageProvider.GetMessage(QCodeLogId.ERR_UNKNOWN), ex.StackTrace);
                 return handleError(message, new BuildingResultImpl { Result = CompileResultCode.InternalError });
             }
             finally
             {
                 // Runs after every return inside the try. Intermediates are removed only when
                 // KeepIntermediateFiles is off.
                 if (!config.KeepIntermediateFiles)
                 {
                     cleanup(asmFileName, config.BuildingDirectory);
 
                     if (config.ResourceSession == null)
                     {
                         try
                         {
                             config.ResourceSession.Cleanup();
                             IO.Directory.Delete(resourcePoolPath);
                         }
                         catch { }
                     }
                 }
             }
         }
 
         /// <summary>
         /// Deletes each file that shares the asm base name, one per listed extension. For example,
         /// x1y2.asm also removes x1y2.err, x1y2.rom and x1y2.bin. Delete failures are ignored, so
         /// a locked file does not stop the rest.
         /// </summary>
         private void cleanup(string targetFileName, string buildingDirectory)
         {
             foreach (var newFile in
                 new[] {".asm", ".err", ".tmp", ".hex", ".lst", ".mdg", ".rom", ".bin", ".elf", ".fpga", ".fpga2", ".o", ".cb" }
                 .Select(o => IO.Path.Combine(IO.Path.GetDirectoryName(targetFileName), IO.Path.GetFileNameWithoutExtension(targetFileName) + o)))
             {
                 try
                 {
                     IO.File.Delete(newFile);
                 }
                 catch { }
             }
             // 仅在输出目录为临时目录时才删除输出目录
             if (buildingDirectory.StartsWith(IO.Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
                 IOUtils.SafeDeleteDirectory(buildingDirectory);
         }
 
         /// <summary>
         /// Injects a RomUsageResult holding the sizes already on result, then records label
         /// addresses from the .lst file with the mark service, and builds a usage tree for voice
         /// clips, graphics and animations. If the .lst file is missing, nothing is injected, not
         /// even the size summary.
         /// </summary>
         private void collectRomUsageInfo(BuildingResultImpl result, IServiceProvider provider, string lstFileName)
         {
             if (!IO.File.Exists(lstFileName)) return;
 
             var extraResult = new RomUsageResult();
 
             extraResult.SetRomSizeInWord(result.DataRomSizeInWord, result.ProgramRomSizeInWord, 
                 result.MaxProgramRomSizeInWord, result.MaxRomSizeInWord);
 
             result.Inject(typeof(IRomUsageResult), extraResult);
 
             var markService = provider.GetService<INyasmRomMarkService>();
             // Matches listing lines such as "voice_@@START Label 00A0". Group 1 is the label name
             // and group 3 is the value, which is given a 0x prefix so it is parsed as hex.
             var labelRegex = new Regex(@"^([\w@]+_(@@START|@@END))\s+Label\s+(\w+)$", RegexOptions.IgnoreCase);
 
             string[] lines = IO.File.ReadAllLines(lstFileName);
 
             Dictionary<string, int> ramAddresses = new Dictionary<string, int>();
 
             foreach (var line in lines)
             {
                 var match = labelRegex.Match(line);
                 if (!match.Success)
                     continue;
 
                 string labelName = match.Groups[1].Value;
                 string labelValue = match.Groups[3].Value;
 
                 int labelAddress = StringUtils.ParseInteger("0x" + labelValue, 1 << 10);
                 markService.SetLabelAddress(labelName, labelAddress);
             }
 
             // For each top-level type, only the first item of that type becomes a usage node.
             // Every item whose type is in that type's sub-type list is added beneath it. If a
             // top-level item is missing, its sub-items are skipped too.
             foreach (var type in new[] { ResourceType.VoiceClip, ResourceType.Graphic, ResourceType.Animation })
             {
                 IEnumerable<ResourceType> sub_types = new ResourceType[0];
                 switch (type)
                 {
                     case ResourceType.VoiceClip:
                         sub_types = new[] { ResourceType.Constant };
                         break;
                     case ResourceType.Graphic:
                         sub_types = new[] { ResourceType.StaticMatrix, ResourceType.AnimationFrame, ResourceType.Sprite };
                         break;
                     case ResourceType.Animation:
                         sub_types = new[] { ResourceType.AnimationEvent, ResourceType.AnimationAction };
                         break;
                 }
 
                 var item = markService.AllItems.FirstOrDefault(i => i.Type == type);
                 if (item == null)
                     continue;
 
                 RomUsage usage = new RomUsage { DisplayName = item.DisplayName };
                 usage.SetRomSizeInWord(item.SizeInWord);
                 extraResult.AddUsage(usage);
 
                 foreach (var sub_item in markService.AllItems.Where(i => sub_types.Contains(i.Type)))
                 {
                     RomUsage sub_usage = new RomUsage { DisplayName = sub_item.DisplayName };
                     sub_usage.SetRomSizeInWord(sub_item.SizeInWord);
                     usage.Add(sub_usage);
                 }
 
             }
         }
 
         /// <summary>
         /// Returns null when the service finds no better body, so the caller injects a
         /// recommendation only when there is one.
         /// </summary>
         private IRecommendedBodyResult getRecommendBody(IMaskRom body, IServiceProvider provider, BuildingResultImpl result)
         {
             IRecommendedBodyService service = provider.GetService<IRecommendedBodyService>();
             IMaskRom recommendBody;
             if (!service.TryFind(body, result, provider, out recommendBody)) 
                 return null;
 
             RecommendedBodyExtraResult extra = new RecommendedBodyExtraResult();
             extra.Body = recommendBody;
             return extra;
         }
 
         private void reportProgress(int p)
         {
             if (ProgressChanged != null)
             {
                 ProgressChanged(p);
             }
         }
 
         /// <summary>
         /// The message is logged only when it is non-null; progress is always reported.
         /// </summary>
         private void reportProgress(int p, object message)
         {
             if (ProgressChanged != null)
                 ProgressChanged(p);
 
             if (message != null && LogMessage != null)
                 LogMessage(message.ToString());
         }
 
         /// <summary>
         /// Returns the same instance unchanged.
         /// </summary>
         private BuildingResultImpl fetchBuildingResult(BuildingResultImpl compileResult)        
         {
             return compileResult;
         }
 
         private void onProgressChanged(int progress, string message)
         {
             if (LogMessage != null)
                 LogMessage(message);
         }
 
         /// <summary>
         /// Unlike handleError, this adds no message to the result. It only logs BUILD_FAIL,
         /// reports 100 and raises BuildCompleted, leaving the result code as the caller set it.
         /// </summary>
         private BuildingResultImpl handleMessages(IEnumerable<QCodeMessage> qCodeMessages, BuildingResultImpl result)
         {
             if (LogMessage != null)
                 LogMessage(messageProvider.GetMessage(QCodeLogId.BUILD_FAIL));
 
             reportProgress(100);
 
             if (BuildCompleted != null)
                 BuildCompleted(result);
             return result;
         }
 
         /// <summary>
         /// Appends the message as a location-less QCodeError to result.Msgs, raises it as an
         /// Error, logs BUILD_FAIL, reports 100 and raises BuildCompleted. The result code is left
         /// as the caller set it.
         /// </summary>
         private BuildingResultImpl handleError(string message, BuildingResultImpl result)
         {
             result.Msgs.Add(new QCodeError(Location.NO_LOCATION, message, QCodeErrorId.ERR_COMPILE));
 
             if (BuildMessageAdded != null)
                 BuildMessageAdded(Location.NO_LOCATION, Quaneno.Core.MessageSeverity.Error, message);
 
             if (LogMessage != null)
                 LogMessage(messageProvider.GetMessage(QCodeLogId.BUILD_FAIL));
 
             reportProgress(100);
 
             if (BuildCompleted != null)
                 BuildCompleted(result);
             return result;
         }
 
         /// <summary>
         /// A cancel is reported as a warning, not an error, before the build is finished the same
         /// way as an error.
         /// </summary>
         private BuildingResultImpl handleCancel(BuildingResultImpl result)
         {
             if (BuildMessageAdded != null)
                 BuildMessageAdded(Location.NO_LOCATION, Quaneno.Core.MessageSeverity.Warning, messageProvider.GetMessage(QCodeLogId.BUILD_CANCEL));
 
             if (LogMessage != null)
                 LogMessage(messageProvider.GetMessage(QCodeLogId.BUILD_CANCEL));
 
             reportProgress(100);
 
             if (BuildCompleted != null)
                 BuildCompleted(result);
             return result;
         }
 
         /// <summary>
         /// Reads the INI-style .rom file. PROM Total is the program size, and DROM Total is
         /// treated as program plus data, so data is the difference. Example: PROM 12288 and DROM
         /// 14336 give data 2048. A missing key falls back to "0" and parses as 0. Returns false
         /// only when the file is absent.
         /// </summary>
         private bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
         {
             if (!IO.File.Exists(romFileName))
             {
                 ProgramRomSizeInWord = 0;
                 DataRomSizeInWord = 0;
                 return false;
             }
 
             string defaultValue = "0";
             StringBuilder promTotalText = new StringBuilder(255);
             StringBuilder dromTotalText = new StringBuilder(255);
             StringBuilder overDromText = new StringBuilder(255);
 
             IniFile.GetPrivateProfileString("PROM", "Total", defaultValue, promTotalText, 255, romFileName);
             ProgramRomSizeInWord = StringUtils.ParseInteger(promTotalText.ToString(), 1024);
 
             IniFile.GetPrivateProfileString("DROM", "Total", defaultValue, dromTotalText, 255, romFileName);
             int totalRomSize = StringUtils.ParseInteger(dromTotalText.ToString(), 1024);
             DataRomSizeInWord = totalRomSize - ProgramRomSizeInWord;
 
             IniFile.GetPrivateProfileString("OTHER", "OVERDROM", defaultValue, overDromText, 255, romFileName);
 
             // The comparison ignores case; only this exact text adds the 8 words.
             if (string.Compare(overDromText.ToString(), "No ROM space for checksum data", true) == 0)
             {
                 // 如果还有多余的16个字,则空出8个字给校验和用
                 DataRomSizeInWord = DataRomSizeInWord + 8;
             }
             return true;
         }
 
         /// <summary>
         /// Resolution order: the config's ApplicationName, then the product name attribute on the
         /// entry assembly, then a fixed fallback. The entry assembly can be null when the host is
         /// not a managed executable.
         /// </summary>
         private string getToolName(ICompileConfig config)
         {
             if (!String.IsNullOrEmpty(config.ApplicationName))
                 return config.ApplicationName;
 
             var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
             if (entryAssembly == null)
                 return "Q-Code 4.60";
 
             object[] attrs = entryAssembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
             if (attrs != null && attrs.Length > 0)
             {
                 QuanenoProductNameAttribute pa = attrs[0] as QuanenoProductNameAttribute;
                 if (pa != null)
                     return pa.ProductName;
             }
             return "Q-Code 4.60";
         }
 
         /// <summary>
         /// Builds a fresh AsmBuilder and BuildEnvironmentOld, stores the environment in the
         /// context field and runs the asm generation. GarbageCollection and GenerateRessource are
         /// always set, and Freeware is set only with the built-in kernel. When outputLogMessage is
         /// false, progress passes through MessageFilterProgressHandler.
         /// </summary>
         private BuildingResultImpl generateAsm(string filename, string asmFilePathName, QCodeBuildConfigNY45 config, IProgressHandler progress, bool outputLogMessage)
         {
             CompileOption asmOption = 0;
             asmOption |= CompileOption.GarbageCollection;
             if (config.UseBuiltinKernel) asmOption |= CompileOption.Freeware;
             asmOption |= CompileOption.GenerateRessource;
 
             AsmBuilder asmBuilder = new AsmBuilder();
             asmBuilder.ProgramRomOver16k = config.ProgramRomOver16k;
             if (outputLogMessage)
                 asmBuilder.ProgressHandler = progress;
             else
                 asmBuilder.ProgressHandler = new MessageFilterProgressHandler(progress);
 
             FileOutputWriterProvider writerProvider = new FileOutputWriterProvider(asmFilePathName);
 
             // A resource session is assigned only if the config has none. The built-in kernel
             // gets a new session, and otherwise the static engineer-mode session is reused across
             // builds.
             if (config.ResourceSession == null)
             {
                 if (config.UseBuiltinKernel)
                     config.ResourceSession = new ResourceSession();
                 else
                     config.ResourceSession = EngineerModeResourceSession;
             }
               
 
             // The services registered here are read later, during the build and by buildBody2,
             // through context.ServiceProvider.
             context = new BuildEnvironmentOld(filename, IO.Path.GetDirectoryName(asmFilePathName), asmOption, writerProvider);
             context.ServiceProvider.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(resourcePoolPath));
             context.ServiceProvider.Set(typeof(ICompileConfig), config);
             context.ServiceProvider.Set(typeof(IMessageProvider), messageProvider);
             context.ResourceManager = new CachedResourceConverter(config.ResourceSession, new NY45ResourceConverterCollection());
 
             QCodeProgramOld program = (QCodeProgramOld)context.CurrentProgram;
             program.Messages = new MessageCollector(messageProvider);
 
             // Must follow the context creation, because cleanOldResultFiles takes its
             // IErrorCollect service from context.
             if (!config.KeepIntermediateFiles)
             {
                 cleanOldResultFiles(filename);
             }
 
             var r = asmBuilder.Build(asmFilePathName, context);
             // Kernel extraction runs only after a successful build that generated resources.
             if (r.Result == CompileResultCode.Ok && context.GenerateResources)
             {
                 extractKernel(filename, context.ServiceProvider, r);
             }
             return r;
         }
 
         private void extractKernel(string qcFileName, IServiceProvider provider, IBuildingResult result)
         {
             KernelExtractor extractor = new KernelExtractor(qcFileName);
             extractor.Execute(provider, result);
         }
 
         /// <summary>
         /// Deletes earlier outputs next to the source. For song.qc it removes song.bin, song.htm,
         /// song_SPI.bin, song_SPI_NY.bin, song_Pack.bin and song_SPI_NY.htm when they exist.
         /// </summary>
         private void cleanOldResultFiles(string sourceFileName)
         {
             var engine = context.ServiceProvider.GetService<IErrorCollect>();
             foreach (var ext in new string[] { ".bin", ".htm", "_SPI.bin", "_SPI_NY.bin", "_Pack.bin", "_SPI_NY.htm" })
             {
                 var file = IO.Path.Combine(IO.Path.GetDirectoryName(sourceFileName),
                     IO.Path.GetFileNameWithoutExtension(sourceFileName) + ext);
 
                 if (IO.File.Exists(file))
                     Utility.SafeDeleteFile(engine, file);
             }
         }
 
         private IMessageProvider createMessageProvider(ICompileConfig config)
         {
             return new Service.details.MessageProvider(LangUtil.ConvertToLang(config.Lang));
         }
 
 
         private const string SESSION_FOLDER = "qc_session";
 
         /// <summary>
         /// Replaced on every generateAsm call; buildBody2 reads it for CbFileName, the service
         /// provider and the current program.
         /// </summary>
         private BuildEnvironmentOld context;
 
         /// <summary>
         /// Holds the token from the last Build call.
         /// </summary>
         private CancellationToken cancel;
 
         /// <summary>
         /// Overwritten at the start of each build, so this initializer only holds until the first
         /// build.
         /// </summary>
         private string resourcePoolPath = IO.Path.Combine(IO.Path.GetTempPath(), SESSION_FOLDER);
 
         private IMessageProvider messageProvider;
 
         /// <summary>
         /// Static, so one engineer-mode session is shared by every builder instance in the process
         /// and is created on first use.
         /// </summary>
         private static ResourceSession engineerModeSession;
         private static ResourceSession EngineerModeResourceSession
         {
             get
             {
                 if (engineerModeSession == null)
                 {
                     engineerModeSession = new ResourceSession();
                 }
                 return engineerModeSession;
             }
         }
     }
 }
