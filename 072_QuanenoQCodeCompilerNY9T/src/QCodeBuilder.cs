/*
 * Compiles a QCode source file into a binary. buildBody generates Nyasm assembly through
 * AsmBuilder, runs the external NYasm tool and waits for it, then reads the tool's .rom, .lst and
 * .err outputs to check ROM limits and collect errors. It then moves or keeps the .bin, can write
 * an HTML checklist, and stamps tool information into the binary. Overall progress is split into
 * ranges: 0–5 for setup, 5–35 for asm generation, 35–90 for assembly and 90–100 for finishing.
 * Failures, cancellation and success each raise BuildCompleted when it has subscribers. The
 * finally block either deletes intermediates or renames them to the source's base name.
 */
namespace Quaneno.QCode.Compiler.NY9T
{
    using Quaneno.Action;
    using Quaneno.Bin;
    using Quaneno.Bin.Html;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY9T.Model;
    using Quaneno.QCode.Compiler.NY9T.Processors;
    using Quaneno.QCode.Compiler.NY9T.Resources;
    using Quaneno.QCode.Compiler.NY9T.Services;
    using Quaneno.QCode.Compiler.Resources;
    using Quaneno.QCode.Compiler.Service;
    using Quaneno.QCode.Compiler.Service.details;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Project;
    using Quaneno.QCode.Syntax;
    using Quaneno.Resources;
    using Quaneno.Tools;
    using Quaneno.Tools.Nyasm;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// QCode编译生成字节码工具。
    /// </summary>
    internal class QCodeBuilder : ICompiler
    {
        /// <summary>
        /// Set by Cancel and cleared at the start of each Build. buildBody checks it, together with
        /// the token, only after asm generation and again after the .err check.
        /// </summary>
        bool isCancelled;
        /// <summary>
        /// Created per build from config.Lang. It must be assigned before any handleError or
        /// handleCancel call, because those helpers read their messages from it.
        /// </summary>
        IMessageProvider messageProvider;
        /// <summary>
        /// Static, so every build that uses the non-builtin kernel and supplies no session shares
        /// this one ResourceSession.
        /// </summary>
        static ResourceSession engineerModeSession;

        #region ICompiler 成员

        public event Action<IBuildingResult> BuildCompleted;
        public event QCodeMessageEventHandler BuildMessageAdded;
        public event QCodeBuildProgressEventHandler ProgressChanged;
        public event QCodeBuildLogEventHandler LogMessage;

        public void Cancel()
        {
            // Only raises the flag; the running build notices it at its next cancellation check.
            isCancelled = true;
        }

        public IBuildingResult Build(string filename, ICompileConfig config, ICancellationTokenSource cancel)
        {
            isCancelled = false;
            return buildBody(filename, config, cancel);
        }
        #endregion

        NY9TBuildingResult buildBody(string qcFileName, ICompileConfig c, ICancellationTokenSource cancel)
        {
            // Records whether the caller supplied no session. The finally block cleans up the
            // session and slot folder only in that case.
            bool resourceSessionInit = c.ResourceSession == null;
            QCodeBuildConfig config = null;
            // A config of another type is wrapped in a QCodeBuildConfig so the rest of the method
            // can use the build-specific settings.
            if (c is QCodeBuildConfig)
                config = c as QCodeBuildConfig;
            else
                config = new QCodeBuildConfig(c);

            messageProvider = createMessageProvider(config.Lang);
            reportProgress(0);
            
            IToolInfo toolInfo;
            // NYasm must be registered and at least version 2.23. For example, 2.22 fails the
            // minor-number check and 1.40 fails the major-number check; both return an error
            // before any file is created.
            if (!ToolInfoManager.TryGetInfo(ToolId.NYasm, out toolInfo) || toolInfo.Version.MajorNumber < 2 || (toolInfo.Version.MajorNumber == 2 && toolInfo.Version.MinorNumber < 23))
            {
                return handleError(messageProvider.GetMessage(QCodeErrorId._9T_NYASM_REQUIRE_VERSION), new NY9TBuildingResult { Result = CompileResultCode.ErrorOccurred });
            }

            // This option set is only passed to BuildEnvironment; generateAsm computes its own
            // options.
            CompileOption option = CompileOption.None;

            if (!config.KeepIntermediateFiles)
            {
                option |= CompileOption.DeleteTempFile;
            }

            if (config.UseBuiltinKernel)
            {
                option |= CompileOption.BuiltinKernel;
            }

            // The assembly file gets a random name in the building directory. Every assembler
            // output (.rom, .lst, .err, .bin) is located by changing this name's extension.
            string nyasmFileName = 
                Path.Combine(config.BuildingDirectory, Path.ChangeExtension(Path.GetRandomFileName(), ".asm"));

            // Resource slots go to a shared temp folder, or to _obj under the building directory
            // when intermediates are kept.
            string qcSession = Path.Combine(Path.GetTempPath(), "qc_session");
            if (config.KeepIntermediateFiles)
            {
                qcSession = Path.Combine(config.BuildingDirectory, "_obj");
            }
            List<string> garbages = new List<string>();
            try
            {
                var env = new BuildEnvironment(qcFileName, config.BuildingDirectory, option);
                // With no session supplied, builtin-kernel builds get a fresh session and other
                // builds reuse the static engineer-mode session.
                if(config.ResourceSession == null)
                { 
                    if(config.UseBuiltinKernel)
					{ 
						config.ResourceSession = new ResourceSession();
					}
					else
					{ 
						config.ResourceSession = EngineerModeResourceSession;
					}
				}

                env.ServiceProvider.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(qcSession));
                env.ServiceProvider.Set(typeof(IResourceCollectService), new ResourceCollectService(Path.GetDirectoryName(nyasmFileName)));
                env.ServiceProvider.Set(typeof(IMessageProvider), messageProvider);
                env.ServiceProvider.Set(typeof(ICompileConfig), config);

                env.ResourceManager = new CachedResourceConverter(config.ResourceSession, new NY9TResourceConverterCollection());

                (env.CurrentProgram as QCodeProgram).Messages = new MessageCollector(messageProvider);
                reportProgress(5);

                // Asm-generation progress is mapped into the 5–35 range of overall progress.
                var asmGenProgress = new RangeProgressHandler(new RelayProgressHandler((p, o) =>
                {
                    reportProgress(p, o);
                }), 5, 35);
                var compileResult = generateAsm(qcFileName, nyasmFileName, config, env, asmGenProgress);

                // Garbage files are recorded before the result is checked, so the finally block
                // removes them even when generation failed.
                garbages.AddRange(compileResult.garbageFiles);

                var body = env.CurrentProgram.Body as IMicronMaskRom;

                if (compileResult.Result != CompileResultCode.Success)
                {
                    return handleError(compileResult.Messages, compileResult);
                }

                // First cancellation point: after asm generation and before the assembler runs.
                if (isCancelled || cancel.Token.IsCancellationRequested) return handleCancel(new NY9TBuildingResult { Result = CompileResultCode.Cancelled});

                reportProgress(35, messageProvider.GetMessage(QCodeLogId._02_COMPILING));

                // A client name set in the config overrides the one declared by the program.
                string clientName = string.IsNullOrEmpty(config.ClientName) ? env.CurrentProgram.Client : config.ClientName;

                NyasmInvokeParameter parameter = new NyasmInvokeParameter(
                    nyasmFileName, clientName,
                    getToolName(config))
                { 
                    GenerateHtml = true, 
                    ShowDialog = config.ShowNYASMDialog,
                    ConfigBlockFileName = Path.Combine(config.BuildingDirectory, "ny9t.cb"),
                };

                // Assembler progress is mapped into the 35–90 range and wrapped with an
                // IncrementProgressHandler given 10.
                IProgressHandler asmProgress = new IncrementProgressHandler(new RangeProgressHandler(new RelayProgressHandler((p, o) =>
                {
                    reportProgress(p);
                }), 35, 90), 10);

                parameter.ProgressChange += (sender, progress) =>
                {
                    // A progress value of 0 from the assembler is forwarded as 1.
                    asmProgress.ProgressChange(progress.Progress == 0 ? 1 : progress.Progress);
                };

                // Each checklist definition produced during code generation is passed to the
                // assembler as an extra definition.
                foreach(var def in compileResult.CheckListDefinitions)
                {
                    parameter.ExtraDefinition.Add(def.Key, def.Value);
                }
				
                // The outputs read below are examined only after WaitForExit returns.
                toolInfo.Invoke(parameter);
                toolInfo.WaitForExit();

                var assemblyResult = fetchBuildingResult(compileResult);

                // Size checks run only when the .rom output exists. The program limit is the
                // body's ROM size capped at 65536 words; for example, a 98304-word body allows
                // 98304 words in total but only 65536 for the program.
                string checksumFileName = Path.ChangeExtension(nyasmFileName, ".rom");
                if(File.Exists(checksumFileName))
                {
                    int programRomSize, dataRomSize;
                    int maxProgramRomSize, maxRomSize = body.RomSizeInWord;
                    maxProgramRomSize = maxRomSize;
                    if (maxProgramRomSize > 64 * 1024) maxProgramRomSize = 64 * 1024;
                    if (!readRomFileContent(checksumFileName, out programRomSize, out dataRomSize))
                    {
                        assemblyResult.Result = CompileResultCode.ErrorOccurred;

                        reportProgress(100, messageProvider.GetMessage(QCodeLogId._14_COMPILE_FAILED));

                        return handleError(messageProvider.GetMessage(QCodeLogId._12_COMPILE_FAILED), assemblyResult);
                    }

                    assemblyResult.ProgramRomSizeInWord = programRomSize;
                    assemblyResult.MaxProgramRomSizeInWord = maxProgramRomSize;
                    assemblyResult.DataRomSizeInWord = dataRomSize;
                    assemblyResult.MaxRomSizeInWord = body.RomSizeInWord;

                    string lstFile = Path.ChangeExtension(nyasmFileName, ".lst");
                    // Usage info and the recommended body are attached before the size checks, so
                    // an over-limit result still carries them.
                    collectRomUsageInfo(assemblyResult, env.ServiceProvider, lstFile);
                    injectRecommendBodyInfo(env.CurrentProgram.Body, env.ServiceProvider, assemblyResult);
                    // Total size is checked first. For example, 70000 program words plus 10000
                    // data words against a 65536-word body exceeds the limit by 14464, and that
                    // excess is formatted into the error.
                    if (programRomSize + dataRomSize > maxRomSize)
                    {
                        int mayby = programRomSize + dataRomSize - maxRomSize;
                        string error = string.Format(messageProvider.GetMessage(QCodeLogId._17_ROM_OVER), mayby);

                        assemblyResult.Result = CompileResultCode.SpaceOver;

                        reportProgress(100, messageProvider.GetMessage(QCodeLogId._14_COMPILE_FAILED));

                        return handleError(error, assemblyResult);
                    }

                    // The program cap is checked after the total. For example, with a 131072-word
                    // body, 70000 program words and 5000 data words pass the total check but
                    // exceed the 65536 program cap.
                    if(programRomSize > maxProgramRomSize)
                    {
                        string error = messageProvider.GetMessage(QCodeLogId._16_PROGRAM_OVER);

                        assemblyResult.Result = CompileResultCode.SpaceOver;

                        reportProgress(100, messageProvider.GetMessage(QCodeLogId._14_COMPILE_FAILED));

                        return handleError(error, assemblyResult);
                    }
                }

                string errFileName = Path.ChangeExtension(nyasmFileName, ".err");
                if (File.Exists(errFileName))
                {
                    var lines = File.ReadAllLines(errFileName);
                    
                    var lineNumberMap = env.ServiceProvider.GetService<Quaneno.QCode.Compiler.NY9T.Services.ICodegenLineNumberMapping>().AsMapping();

                    // Each filter wraps the previous one, so AsmMessageFilterRecovery is outermost
                    // and AsmMessageFilterNoWarning is innermost. AsmMessageFilterHideAll is
                    // inserted only when assembler errors are not to be shown.
                    IAsmMessageFilter filter = null;
                    filter = new AsmMessageFilterNoWarning();
                    filter = new AsmMessageFilterKeepClientAsm(filter, lineNumberMap);
                    if(!config.ShowAssemblerError)
                    {
                        filter = new AsmMessageFilterHideAll(filter);
                    }
                    filter = new AsmMessageFilterRecovery(filter);

                    // Every message left after filtering is stored on the result and raised as an
                    // error. Even one message fails the build.
                    var y = filter.Filter(lines, env.ServiceProvider);
                    foreach (var item in y)
                    {
                        compileResult.AddMessage(item);
                        BuildMessageAdded?.Invoke(item.Location, MessageSeverity.Error, item.Message);
                    }

                    if(y.Any())
                    {
                        compileResult.Result = CompileResultCode.ErrorOccurred;

                        reportProgress(100, messageProvider.GetMessage(QCodeLogId._14_COMPILE_FAILED));
                        
                        return handleError(messageProvider.GetMessage(QCodeLogId._14_COMPILE_FAILED), compileResult);
                    }
                }

                // Second cancellation point, reached after the assembler outputs have been
                // checked.
                if(isCancelled || cancel.Token.IsCancellationRequested)
                {
                    return handleCancel(new NY9TBuildingResult { Result = CompileResultCode.Cancelled});
                }

                reportProgress(90, messageProvider.GetMessage(QCodeLogId._03_FINISHED));

                string outputBinFileName = Path.ChangeExtension(qcFileName, ".bin");

                // With intermediates kept, the binary is left under its random name and renamed to
                // the source name by the finally block, so the checklist and tool stamping below
                // act on it there; otherwise it is moved next to the source here.
                string binFileName = config.KeepIntermediateFiles ? Path.ChangeExtension(nyasmFileName, ".bin") : outputBinFileName;
                try
                {
                    if (config.KeepIntermediateFiles)
                    {
                    }
                    else
                    {
                        // An existing output is deleted first, because File.Move fails when the
                        // destination exists. An output that is open elsewhere ends in the catch
                        // below and is reported as a file I/O error.
                        if (File.Exists(outputBinFileName))
                        {
                            File.Delete(outputBinFileName);
                        }
                        File.Move(Path.ChangeExtension(nyasmFileName, ".bin"), outputBinFileName);
                    }
                }
                catch (Exception ex)
                {
                    return handleError(messageProvider.GetMessage(QCodeLogId._18_OUTPUT_FILE_IS_OPENED), 
                        new NY9TBuildingResult { Result = CompileResultCode.FileIoError });
                }

                reportProgress(94);

                // The checklist HTML is written beside the final output .bin, whichever location
                // binFileName points to.
                if (config.GenerateChecklist)
                {
                    var checklistConfig = new CheckListConfig(null, ToolId.Unknown) { ForceClientName = clientName };
                    HtmlManager.GenerateHtml(binFileName, Path.ChangeExtension(outputBinFileName, ".htm"), checklistConfig);
                }

                // Tool and kernel identification strings are written into the binary, which is
                // both source and destination.
                BinFileManager.AnnexationToolInformation(binFileName, binFileName, string.Format("{0} {1}", "Quaneno.QCode.Compiler.NY9T", "1.32.0.32323"), string.Format("{0}.FwKernel {1}", "Quaneno.QCode.Compiler.NY9T", "v4.50_v4"));

                reportProgress(99);

                // assemblyResult is the same object as compileResult, so messages added earlier
                // stay on the success result.
                assemblyResult.Result = CompileResultCode.Success;

                reportProgress(100);

                if(BuildCompleted != null)
                {
                    BuildCompleted(assemblyResult);
                }
    
                return assemblyResult;
            }
            catch(Exception e)
            {
                // Any unexpected exception becomes a SystemError result whose message includes the
                // stack trace.
                string message = string.Format(messageProvider.GetMessage(QCodeLogId._19_SYSTEM_ERROR), e.StackTrace);
                return handleError(message, new NY9TBuildingResult { Result = CompileResultCode.SystemError });
            }
            finally
            {
                // Without kept intermediates, every recorded garbage path is removed, as a
                // directory or as a file, and individual failures are ignored.
                if (config.KeepIntermediateFiles == false)
                {
                    foreach (string file in garbages)
                    {
                        try
                        {
                            var attr = File.GetAttributes(file);
                            if(attr.HasFlag(FileAttributes.Directory))
                            {
                                IOUtils.SafeDeleteDirectory(file);
                            }
                            else
                            {
                                File.Delete(file);
                            }
                            
                        }
                        catch
                        { }
                    }

                    if (resourceSessionInit)
                    {
                        try
                        {
                            config.ResourceSession.Cleanup();
                            IOUtils.SafeDeleteDirectory(qcSession);
                        }
                        catch
                        { }
                    }

                    // A building directory under the system temp path is emptied file by file and
                    // then removed as a whole.
                    if (config.BuildingDirectory.StartsWith(Path.GetTempPath(), StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var item in Directory.GetFiles(config.BuildingDirectory, "*.*", SearchOption.AllDirectories))
                        {
                            try
                            {
                                File.Delete(item);
                            }
                            catch
                            {
                            }
                        }
                        try
                        {
                            Directory.Delete(config.BuildingDirectory, true);
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // With intermediates kept, each assembler output that carries the random base
                    // name is renamed to the source's base name in the building directory,
                    // replacing any earlier file. This includes the stamped .bin. Failures are
                    // only written to the console.
                    foreach (var ext in new string[] { ".asm", ".err", ".tmp", ".fpga", ".hex", ".ind", ".lst", ".mdg", ".rom", ".bin", ".elf", ".fpga", ".fpga2", ".o" })
                    {
                        try
                        {
                            var dest = Path.Combine(config.BuildingDirectory, Path.GetFileNameWithoutExtension(qcFileName) + ext);
                            var source = Path.Combine(Path.GetDirectoryName(nyasmFileName), Path.GetFileNameWithoutExtension(nyasmFileName) + ext);
                            if (!File.Exists(source))
                                continue;

                            if (File.Exists(dest))
                                File.Delete(dest);
                            File.Move(source, dest);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }
        }

        IMessageProvider createMessageProvider(string lang)
        {
            return new MessageProvider(LangUtil.ConvertToLang(lang));
        }

        /// <summary>
        /// Adds a recommended ROM body to the result only when the registered
        /// IRecommendedBodyService finds one for this body and result.
        /// </summary>
        void injectRecommendBodyInfo(IMaskRom body, IServiceContainer provider, NY9TBuildingResult result)
        {
            IMaskRom rec;
            if (!provider.GetService<IRecommendedBodyService>().TryFind(body, result, provider, out rec))
                return;

            var e = new RecommendedBodyExtraResult
            {
                Body = rec,
            };
            result.Inject(typeof(IRecommendedBodyResult), e);
        }

        void reportProgress(int p)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(p);
            }
        }
        
        /// <summary>
        /// Progress is always raised, while the message is logged only when it is non-null and
        /// LogMessage has subscribers.
        /// </summary>
        void reportProgress(int p, object message)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged(p);
            }

            if (LogMessage != null)
            {
                if (message != null)
                {
                    LogMessage(message.ToString());
                }
            }
        }

        /// <summary>
        /// Returns its argument unchanged, so buildBody's assemblyResult and compileResult refer to
        /// one object.
        /// </summary>
        NY9TBuildingResult fetchBuildingResult(NY9TBuildingResult compileResult)
        {
            return compileResult;
        }

        /// <summary>
        /// Runs AsmBuilder with the config's 16k setting and the given progress handler. It first
        /// deletes outputs from an earlier build next to the source unless intermediates are kept.
        /// The kernel is extracted only when the result converts to true and the environment
        /// generates resources.
        /// </summary>
        NY9TBuildingResult generateAsm(string filename, string asmFilePathName,
            QCodeBuildConfig config, BuildEnvironment env, IProgressHandler progressHandler)
        {
            CompileOption option = CompileOption.None;
            option |= CompileOption.DeleteTempFile;

            if (config.UseBuiltinKernel)
            {
                option |= CompileOption.BuiltinKernel;
            }

            option |= CompileOption.ResourceModel;

            if (!config.KeepIntermediateFiles)
            {
                cleanOldResultFiles(env.ServiceProvider.GetService<IErrorCollect>(), filename);
            }
            var result = new AsmBuilder()
            {
                ProgramRomOver16k = config.ProgramRomOver16k,
                ProgressHandler = progressHandler,
            }.Build(filename, asmFilePathName, env);

            if(result && env.GenerateResources)
            {
                extractKernel(filename, env.ServiceProvider);
            }
            return result;
        }

        void onProgressChanged(int progress, string message)
        {
            if (LogMessage != null)
            {
                LogMessage(message);
            }
        }

        /// <summary>
        /// Raises each message with its own location and severity, logs a generic failure line,
        /// sets progress to 100 and raises BuildCompleted. The messages are not added to result
        /// here.
        /// </summary>
        NY9TBuildingResult handleError(IEnumerable<QCodeMessage> qCodeMessages, NY9TBuildingResult result)
        {
            if (BuildMessageAdded != null)
            {
                foreach (var item in qCodeMessages)
                {
                    BuildMessageAdded(item.Location, item.Severity, item.Message);
                }
            }

            if (LogMessage != null)
            {
                LogMessage(messageProvider.GetMessage(QCodeLogId._12_COMPILE_FAILED));
            }

            reportProgress(100);

            if(BuildCompleted != null)
            {
                BuildCompleted(result);
            }

            return result;
        }

        /// <summary>
        /// Always adds the message to result. When BuildMessageAdded has subscribers, it also
        /// raises the message there and adds it to result.Msgs, then logs, sets progress to 100 and
        /// raises BuildCompleted.
        /// </summary>
        NY9TBuildingResult handleError(string message, NY9TBuildingResult result)
        {
            result.AddMessage(new QCodeError(Location.NO_LOCATION, message, QCodeErrorId._9T_ERRORS_OCCURED));

            if (BuildMessageAdded != null)
            {
                BuildMessageAdded(Location.NO_LOCATION, MessageSeverity.Error, message);
                result.Msgs.Add(new QCodeError(Location.NO_LOCATION, message, QCodeErrorId._9T_ERRORS_OCCURED));
            }

            if (LogMessage != null)
            {
                LogMessage(messageProvider.GetMessage(QCodeLogId._12_COMPILE_FAILED));
            }

            reportProgress(100);

            if (BuildCompleted != null)
            {
                BuildCompleted(result);
            }

            return result;
        }

        /// <summary>
        /// Reports cancellation as a warning rather than an error, and finishes like the error
        /// paths, with progress 100 and BuildCompleted.
        /// </summary>
        NY9TBuildingResult handleCancel(NY9TBuildingResult result)
        {
            if (BuildMessageAdded != null)
            {
                BuildMessageAdded(Location.NO_LOCATION, MessageSeverity.Warning, messageProvider.GetMessage(QCodeLogId._13_COMPILE_CANCELLED));
            }

            if (LogMessage != null)
            {
                LogMessage(messageProvider.GetMessage(QCodeLogId._13_COMPILE_CANCELLED));
            }

            reportProgress(100);

            if (BuildCompleted != null)
            {
                BuildCompleted(result);
            }

            return result;
        }

        /// <summary>
        /// Reads the INI-format .rom file. Keys that are missing read as "0". The data size is the
        /// DROM Total minus the PROM Total; for example, PROM 3000 and DROM 5000 give 2000 data
        /// words. When OTHER/OVERDROM matches the checksum message, ignoring case, 8 words are
        /// added.
        /// </summary>
        bool readRomFileContent(string romFileName, out int ProgramRomSizeInWord, out int DataRomSizeInWord)
        {
            if (!File.Exists(romFileName))
            {
                ProgramRomSizeInWord = 0;
                DataRomSizeInWord = 0;
                return false;
            }

            string defaultValue = "0";
            StringBuilder temp = new StringBuilder(255);
            StringBuilder temp1 = new StringBuilder(255);
            StringBuilder temp2 = new StringBuilder(255);
            IniFile.GetPrivateProfileString("PROM", "Total", defaultValue, temp, 255, romFileName);
            ProgramRomSizeInWord = StringUtils.ParseInteger(temp.ToString(), 1024);

            IniFile.GetPrivateProfileString("DROM", "Total", defaultValue, temp1, 255, romFileName);
            int DromTotal = StringUtils.ParseInteger(temp1.ToString(), 1024);

            DataRomSizeInWord = DromTotal - ProgramRomSizeInWord;

            IniFile.GetPrivateProfileString("OTHER", "OVERDROM", defaultValue, temp2, 255, romFileName);
            if (String.Compare(temp2.ToString(), "No ROM space for checksum data", true) == 0)
            {
                DataRomSizeInWord = DataRomSizeInWord + 8;
            }

            return true;
        }
        
        void collectRomUsageInfo(BuildingResultImpl result, IServiceProvider provider, string lstFileName)
        {
            if(!File.Exists(lstFileName))
            {
                return;
            }

            var romUsageInfo = new RomUsageResult();
            romUsageInfo.SetRomSizeInWord(result.DataRomSizeInWord, result.ProgramRomSizeInWord, result.MaxProgramRomSizeInWord, result.MaxRomSizeInWord);
            result.Inject(typeof(IRomUsageResult), romUsageInfo);

            var serv = provider.GetService<INyasmRomMarkService>();

            var romStartEnd = new Regex(@"^([\w@]+_(@@START|@@END))\s+Label\s+(\w+)$", RegexOptions.IgnoreCase);
            var allLines = File.ReadAllLines(lstFileName);
            var romInfos = new Dictionary<string, int>();
            foreach (var line in allLines)
            {
                var match = romStartEnd.Match(line);
                if(match.Success)
                {
                    var symName = match.Groups[1].Value;
                    var labelName = match.Groups[3].Value;

                    var symVal = StringUtils.ParseInteger("0x" + labelName, 1024);

                    serv.SetLabelAddress(symName, symVal);                                        
                }
            }


            // Each of the four top-level types gets a usage entry only if a slot of that type
            // exists, and only the first such slot is used. Slots of its sub-types are nested
            // under it; for example, MainWake groups Power and PowerMask.
            var mainTypes = new ResourceType[] { ResourceType.MainSetting, ResourceType.MainVoltageConfig, ResourceType.MainRatioConfig, ResourceType.MainWake };
            foreach(var type in mainTypes)
            {
                IEnumerable<ResourceType> sub_types = new ResourceType[0];
                switch(type)
                {
                case ResourceType.MainSetting:
                    sub_types = new ResourceType[] { ResourceType.StrageAndMicBuzzer };
                    break;
                case ResourceType.MainVoltageConfig:
                    sub_types = new ResourceType[] { ResourceType.SegmentList, ResourceType.ScreenDisplay, ResourceType.Cursor };
                    break;
                case ResourceType.MainWake:
                    sub_types = new ResourceType[] { ResourceType.Power, ResourceType.PowerMask };
                    break;
                case ResourceType.MainRatioConfig:
                    sub_types = new ResourceType[] { ResourceType.Wake };
                    break;
                }

                var existSlot = serv.AllItems.FirstOrDefault(item => item.Type == type);
                if (existSlot != null)
                {
                    var main = new RomUsage()
                    {
                        DisplayName = existSlot.DisplayName,
                    };
                    main.SetRomSizeInWord(existSlot.SizeInWord);
                    romUsageInfo.AddUsage(main);

                    var subList = serv.AllItems.Where(item => sub_types.Contains(item.Type));
                    
                    foreach (var item in subList)
                    {
                        var sub = new RomUsage()
                        {
                            DisplayName = item.DisplayName,
                        };
                        sub.SetRomSizeInWord(item.SizeInWord);
                        main.Add(sub);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes outputs of an earlier build beside the source. For demo.qc, it removes demo.bin,
        /// demo.htm, demo_SPI.bin and the other listed suffixes where they exist.
        /// </summary>
        void cleanOldResultFiles(IErrorCollect ec, string sourceFileName)
        {
            var e = new string[] { ".bin", ".htm", "_SPI.bin", "_SPI_NY.bin", "_Pack.bin", "_SPI_NY.htm" };

            foreach (var i in e)
            {
                string file = Path.Combine(Path.GetDirectoryName(sourceFileName), Path.GetFileNameWithoutExtension(sourceFileName) + i);
                if (File.Exists(file))
                {
                    Quaneno.QCode.Compiler.Util.Utility.SafeDeleteFile(ec, file);
                }
            }
        }

        /// <summary>
        /// Picks the tool name in this order: the config's ApplicationName, then the product name
        /// attribute on the entry assembly, then a fixed default.
        /// </summary>
        string getToolName(QCodeBuildConfig config)
        {
            if(!string.IsNullOrEmpty(config.ApplicationName)) { 
                return config.ApplicationName;
            }
            
			Assembly entryAssembly = Assembly.GetEntryAssembly();
            if(entryAssembly != null)
            {
                var nameAttributes = entryAssembly.GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);

                if(nameAttributes != null && nameAttributes.Length > 0)
                {
                    var attr = nameAttributes[0] as QuanenoProductNameAttribute;
                    if(attr != null)
                    {
                        return attr.ProductName;
                    }
                }
            }
            return "Q-Code_NY9T 1.30";
        }

        /// <summary>
        /// Created lazily on first use and kept for the life of the process.
        /// </summary>
        private static ResourceSession EngineerModeResourceSession
        {
            get { 
                if(engineerModeSession == null)
                { 
                    engineerModeSession = new ResourceSession();
                }
                return engineerModeSession;
            }
        }
        /// <summary>
        /// Runs a KernelExtractor for the source file against the build's services.
        /// </summary>
        void extractKernel(string qcFileName, IServiceProvider provider) { 
            var action = new KernelExtractor(qcFileName);
            action.Execute(provider);
        }

    }
}
