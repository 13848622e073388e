/*
 * Converts a compiled Q-Code program into source and resources for another target: it parses the
 * source, builds and post-processes the program model, then registers conversion services,
 * converts voice, melody and action resources, rewrites the source text and writes an HTML report.
 * Each stage shares one service container, which later stages read through GetService, so services
 * must be set before the stage that reads them runs. Resource and action conversion run as tasks
 * that start together and are awaited before the next step. The SPI project merge assigns section
 * and step indices in voice order.
 */
using Quaneno.Action;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Service.details;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Transform;
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    /// <summary>
    /// Runs the conversion as a fixed sequence of stages; each stage that reports problems returns
    /// early with its own result code and the collected messages, so later stages only run on a
    /// model that built cleanly.
    /// </summary>
    class NY5ToNX1QcConverter : IQcConverter
    {
        /// <summary>
        /// Wraps the build environment's operand service; Convert registers it as IOperandService
        /// and later as ITemporaryRegisterService, so the transformer reads the same instance the
        /// build used.
        /// </summary>
        private RecordedOperandService newOperandService;

        public QcConvertResult Convert(IQcConvertConfig config)
        {
            // Every return below sets its own code, so this initial Fatal value is replaced on
            // each path that returns normally.
            var result = new QcConvertResult() { Result = CompileResultCode.Fatal };
            var messageProvider = new MessageProvider(LangUtil.ConvertToLang(config.Lang));
            var inputFileFolder = Path.GetDirectoryName(config.TargetFileName);
            var context = new BuildEnvironmentOld(config.SourceFileName, inputFileFolder, CompileOption.None, new BufferOutputWriterProvider());
            var operandService = context.ServiceProvider.GetService<IOperandService>();
            // The wrapper replaces the original operand service before the build runs, so all
            // later IOperandService lookups go through it.
            this.newOperandService = new RecordedOperandService(operandService);
            context.ServiceProvider.Set(typeof(IOperandService), this.newOperandService);
            // Caller-supplied services are set after the wrapper, so a pair keyed on
            // IOperandService would replace it, while the four Set calls below override any caller
            // entries for their own keys.
            foreach (var pair in config.ServiceInstance)
            {
                context.ServiceProvider.Set(pair.Item1, pair.Item2);
            }
            context.ServiceProvider.Set(typeof(ICompileConfig), new QCodeBuildConfigNY45());
            context.ServiceProvider.Set(typeof(IMessageProvider), messageProvider);
            // Resource slots live in a fixed "qc_session" folder under the system temp path,
            // shared by every run that uses this code.
            context.ServiceProvider.Set(typeof(IResourceSlotProvider), new FolderResourceSlotProvider(Path.Combine(Path.GetTempPath(), "qc_session")));
            // The build stage uses the NY45 converter collection; convertResources later registers
            // a different collection as IResourceConverter for the conversion itself.
            context.ResourceManager = new CachedResourceConverter(config.ResourceSession, new NY45ResourceConverterCollection());
            ((QCodeProgramOld)context.CurrentProgram).Messages = new MessageCollector(messageProvider);
            // Parse errors are detected through this wrapper's HasError, while the build and
            // post-parsing stages below are judged by whether program.Messages is non-empty.
            var errorCollect = new CheckErrorCollect(context.ServiceProvider.GetService<IErrorCollect>());
            var program = (QCodeProgramOld)context.CurrentProgram;
            var parser = new QcParser(errorCollect);
            Tree tree;
            // The input stream is disposed as soon as parsing ends, before errors are checked.
            using (var stream = context.QcInput.Open())
            {
                tree = parser.Parse(stream);
            }

            if (errorCollect.HasError)
            {
                result.AddMessages(program.Messages);
                result.Result = CompileResultCode.ParserError;
                return result;
            }

            var builderFactory = new NY45.Builders.BuilderFactory(errorCollect, program);
            var builder = new ModelBuilder(builderFactory);
            builder.Build(errorCollect, tree, program, new ModelInitializer(errorCollect, program));
            if (program.Messages.Any())
            {
                result.AddMessages(program.Messages);
                result.Result = CompileResultCode.BuildError;
                return result;
            }

            // The program needs its context before postParsing runs, since this assignment is the
            // only place it is set here.
            program.Context = context;
            program.postParsing();
            if (program.Messages.Any())
            {
                result.AddMessages(program.Messages);
                result.Result = CompileResultCode.BuildError;
                return result;
            }

            // Progress is mapped into the 10 to 80 range of a null handler, so nothing is reported
            // to the caller.
            var classifier = new PostParsingProcessor()
            {
                ProgressHandler = new RangeProgressHandler(new NullProgressHandler(), 10, 80),
            };
            var cResult = classifier.Process(program, context);
            if (!cResult)
            {
                result.AddMessages(program.Messages);
                result.Result = CompileResultCode.BuildError;
                return result;
            }

            // Must run before convertResources and the transformer, both of which read
            // IQcConvertConfig, pin remapping and the other services registered here.
            initializeServiceProvider(context.ServiceProvider, config, this.newOperandService, config.ResourceSession);
            convertResources(context.ServiceProvider, config.ResourceSession, context.CancelToken);
            var codeTransformer = NY5ToNX1TransformerFactory.Create(context.ServiceProvider);
            // The transformer works on the raw source text read again from disk, not on the parsed
            // tree; File.WriteAllText with Encoding.UTF8 writes the output with a UTF-8 byte order
            // mark.
            var convertedCode = codeTransformer.Transform(File.ReadAllText(config.SourceFileName));
            File.WriteAllText(config.TargetFileName, convertedCode, Encoding.UTF8);

            // The report runs last so it sees the results of resource conversion and the
            // validator's messages.
            result.ReportFileName = generateReport(context.ServiceProvider, messageProvider);
            result.Result = CompileResultCode.Success;
            return result;
        }

        /// <summary>
        /// Registers the conversion services; one NY5ToNX1CommandSupportSetting instance answers
        /// both IRemoveCommandService and IRemoveCmdSetting, so both keys share its state.
        /// </summary>
        private void initializeServiceProvider(IServiceContainer provider, IQcConvertConfig config, RecordedOperandService newOperandService, ResourceSession resourceSession)
        {
            provider.Set(typeof(IQioService), new Services.details.QioService());
            var removeCommandSupportSetting = new NY5ToNX1CommandSupportSetting(provider);
            provider.Set(typeof(IQcConvertConfig), config);
            provider.Set(typeof(ITemporaryRegisterService), newOperandService);
            provider.Set(typeof(IRemoveCommandService), removeCommandSupportSetting);
            provider.Set(typeof(IRemoveCmdSetting), removeCommandSupportSetting);
            // The option transform setting is chosen by the factory from config.TargetBody.
            provider.Set(typeof(IOptionTransformSetting), NY5ToNX1OptionSettingSimpleFactory.Create(config.TargetBody, provider));
            provider.Set(typeof(IConvertResultService), new ConvertResultService()
            {
                SpiProjectFileName = this.getSpiProjectFileName(config),
            });

            // Path removal rules depend only on the target body.
            var removePathSetting = new RemoveNotSupportPathSetting(config.TargetBody);
            provider.Set(typeof(IRemovePathSetting), removePathSetting);

            var ioInfo = provider.GetService<Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo>();
            var errorCollect = provider.GetService<IErrorCollect>();
            IPinRemappingService pinRemapping;
            // A remapping supplied in the config takes precedence; otherwise the default mapping
            // for the target body is loaded from the IO info already in the container, reporting
            // problems to its error collector.
            if (config.PinRemapping != null)
            {
                pinRemapping = new PinRemappingService(config);
            }
            else
            {
                var pinRemapping1 = new NY5ToNX1PinRemapping(config.TargetBody);
                pinRemapping1.LoadFrom(ioInfo, errorCollect);
                pinRemapping = pinRemapping1;
            }

            provider.Set(typeof(IPinRemappingService), pinRemapping);
        }

        /// <summary>
        /// Only the extension changes: a target of "out/prog.txt" yields "out/prog.spiprj" in the
        /// same folder.
        /// </summary>
        private string getSpiProjectFileName(IQcConvertConfig config)
        {
            return Path.ChangeExtension(config.TargetFileName, ".spiprj");
        }

        /// <summary>
        /// Both steps write next to the source file: encoded resources go to "SPI Resources" and
        /// action files to "Converted Files"; each Process call blocks until its tasks finish.
        /// </summary>
        private void convertResources(IServiceContainer provider, ResourceSession resourceSession, CancellationToken cancel)
        {
            var config = provider.GetService<IQcConvertConfig>();

            // Replaces the build-time converter so resource tasks use the conversion collection.
            provider.Set(typeof(IResourceConverter), new CachedResourceConverter(resourceSession, new NY5ToNX1ConverterCollection()));
            NY5ToNX1ResourceConverter.Process(
                this.getSpiProjectFileName(config),
                Path.Combine(Path.GetDirectoryName(config.SourceFileName), "SPI Resources"),
                provider,
                cancel);
            NY5ToNX1ActionConverter.Process(provider, Path.Combine(Path.GetDirectoryName(config.SourceFileName), "Converted Files"), cancel);
        }

        /// <summary>
        /// The validator fills a collector wrapped in OnlyOnceQcConvertMessageCollector; the report
        /// path is built from the target name, so "C:\out\prog.txt" becomes "C:\out\prog.Convert
        /// Report.htm".
        /// </summary>
        private string generateReport(IServiceProvider provider, IMessageProvider messageProvider)
        {
            var config = provider.GetService<IQcConvertConfig>();
            var collector = new OnlyOnceQcConvertMessageCollector(new DefautlQcConvertMessageCollector(messageProvider)
            {
                TargetBody = config.TargetBody,
            },
            messageProvider);

            var validrator = new NY5ToNX1ConvertValidator(config.TargetBody);
            validrator.Validate(collector, provider);

            var reportFileName = Path.Combine(Path.GetDirectoryName(config.TargetFileName), Path.GetFileNameWithoutExtension(config.TargetFileName) + ".Convert Report.htm");

            var convertResultService = provider.GetService<IConvertResultService>();
            var voiceService = provider.GetService<IVoiceFileService>();
            var mdbService = provider.GetService<IMdbService>();
            var userService = provider.GetService<IFindUserFileService>();
            var fileSystemService = provider.GetService<IFsService>();
            var convertedFiles = new List<string>();
            // Each voice file and, below, the melody database contribute their resolved user-file
            // path to the list of converted files shown in the report.
            foreach (var file in voiceService.AllVoiceFile)
            {
                convertResultService.GetResult(file);
                convertedFiles.Add(userService.FindUserFile(file.FileName.Text));
            }

            if (mdbService.HasMdb)
            {
                convertResultService.GetResult(mdbService.Md3);
                convertedFiles.Add(userService.FindUserFile(mdbService.Md3.FileName));
            }

            string fullFilePath;
            // The file service returns the path it actually created through the out parameter, and
            // that path, not reportFileName, is what the method returns.
            using (var outputStream = fileSystemService.SafeCreateAndOpenFile(reportFileName, out fullFilePath))
            {
                var generatorConfig = new ConvertReportConfig()
                {
                    Lang = LangUtil.ConvertToLang(config.Lang),
                    Date = DateTime.Now,
                    Tool = this.getTool(config.Tool),
                    Messages = collector.Messages,
                    OutputStream = outputStream,
                    SourceFileName = config.SourceFileName,
                    TargetBody = config.TargetBody,
                    ConvertedFiles = convertedFiles,
                    ConvertedPath = Path.Combine(Path.GetDirectoryName(config.SourceFileName), "SPI Resources"),
                    PinRemapping = provider.GetService<IPinRemappingService>().Mappings,
                };

                var generator = new ConvertReportGenerator();
                generator.Generate(generatorConfig);
            }

            return fullFilePath;
        }

        /// <summary>
        /// An explicit tool name wins; otherwise the first QuanenoProductNameAttribute on the entry
        /// assembly is used, and the fixed string below is the last fallback.
        /// </summary>
        private string getTool(string tool)
        {
            if (!string.IsNullOrEmpty(tool))
            {
                return tool;
            }

            var attrs = System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(QuanenoProductNameAttribute), true);
            if (attrs != null && attrs.Length > 0)
            {
                var attr = attrs[0] as QuanenoProductNameAttribute;
                if (attr != null)
                {
                    return attr.ProductName;
                }
            }

            return "Q-Code_Demo 6.60";
        }
    }

    /// <summary>
    /// Convert NY5 Q-Code resources for NY5+
    /// </summary>
    class NY5ToIxbeZoResourceConverter
    {
        /// <summary>
        /// Convert resource from NY5 to NY5+
        /// </summary>
        /// <param name="targetSpiProjectFile">Target SPI project file path</param>
        /// <param name="outputDirectory">The output path for converted file</param>
        /// <param name="provider">The service provider for converter</param>
        /// <param name="cancel">Cancel event</param>
        public static void Process(string targetSpiProjectFile, string outputDirectory, IServiceProvider provider, CancellationToken cancel)
        {
            // One encoding task is queued per voice file, one for the melody database if present
            // and one copy task per action file.
            var config = provider.GetService<IQcConvertConfig>();
            var tasks = new List<Task>();
            var voiceFiles = provider.GetService<IVoiceFileService>().AllVoiceFile;

            foreach (var voiceFile in voiceFiles)
            {
                tasks.Add(NY5ToIxbeZoEncodeVoiceTask.Create(voiceFile, outputDirectory, provider, cancel));
            }

            var program = provider.GetService<Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld>();
            if (program.MdbFile != null)
            {
                tasks.Add(NY5ToIxbeZoEncodeMdbTask.Create(program.MdbFile, outputDirectory, provider, cancel));
            }

            foreach (var file in program.ActionFiles.Select(kvp => kvp.Value))
            {
                tasks.Add(FileCopyTask.Create(file, outputDirectory, provider, cancel));
            }

            // The output directory is created only when there is work, so an empty program leaves
            // no folder behind.
            if (tasks.Any())
            {
                provider.GetService<IFsService>().CreateDirectory(outputDirectory);
            }

            // The factories return tasks that are not yet started, because Task.Start throws on a
            // task that is already running; all are started together so they run in parallel.
            foreach (var task in tasks)
            {
                task.Start();
            }

            // WaitAll throws OperationCanceledException when the token is cancelled and an
            // AggregateException if any task fails, so the caller sees either outcome as an
            // exception.
            Task.WaitAll(tasks.ToArray(), cancel);
            var convertResultService = provider.GetService<IConvertResultService>();
        }
    }

    /// <summary>
    /// Encodes voice and melody resources as parallel tasks, then builds the SPI project from the
    /// results unless the conversion result service reports no SPI content.
    /// </summary>
    class NY5ToNX1ResourceConverter
    {
        public static void Process(string targetSpiProjectFile, string outputDirectory, IServiceProvider provider, CancellationToken cancel)
        {
            var config = provider.GetService<IQcConvertConfig>();
            var tasks = new List<Task>();
            var voiceFiles = provider.GetService<IVoiceFileService>().AllVoiceFile;
            foreach (var voiceFile in voiceFiles)
            {
                // Tasks are created cold and started below after the output directory exists.
                tasks.Add(NY5ToNX1EncodeVoiceTask.Create(voiceFile, outputDirectory, provider, cancel));
            }

            var program = provider.GetService<Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld>();
            if (program.MdbFile != null)
            {
                tasks.Add(NY5ToNX1EncodeMdbTask.Create(program.MdbFile, outputDirectory, provider, cancel));
            }

            if (tasks.Any())
            {
                provider.GetService<IFsService>().CreateDirectory(outputDirectory);
            }

            foreach (var task in tasks)
            {
                task.Start();
            }

            // The merge below reads results written by these tasks, so it must wait for all of
            // them.
            Task.WaitAll(tasks.ToArray(), cancel);

            var convertResultService = provider.GetService<IConvertResultService>();
            if (!convertResultService.IsSpiEmpty)
            {
                mergeSpiProject(targetSpiProjectFile, provider);
            }
        }

        /// <summary>
        /// Builds the SPI project from an empty one and returns silently if that fails; across
        /// calls below, step type 0 pairs with a voice section index, 1 with a melody index, 2 with
        /// an action index and 3 with a mute index.
        /// </summary>
        private static void mergeSpiProject(string targetSpiFile, IServiceProvider provider)
        {
            var converter = provider.GetService<IQcConvertSpiEncoder>();
            if (!converter.GenerateEmptyProject(targetSpiFile, ChipFamily.Ny5x20))
            {
                return;
            }

            var convertResultService = provider.GetService<IConvertResultService>();
            var voiceFileService = provider.GetService<IVoiceFileService>();
            var convertQioService = provider.GetService<IConvertQioService>();
            var voiceIndex = 0;
            var stepIndex = 0;
            var actionIndex = 0;
            var muteIndex = 0;
            foreach (var voice in voiceFileService.AllVoiceFile)
            {
                // A voice with QIO conversion gets one voice section, one action section and a
                // voice step followed by one action step per entry; with stepIndex 5 and
                // ActionEntryCount 3 it uses steps 5 to 8 and stepIndex becomes 9.
                if (voice.SupportQIO && convertQioService.NeedConvertQioToVio(provider))
                {
                    var info = convertResultService.GetResult(voice);
                    converter.AddVoiceSection(targetSpiFile, info.TargetFileName, VoiceEncodingAlgorithm.Adpcm4, VoiceEncodingBandwidth.Unknown, voice.FactorValue);
                    converter.AddActionSection(targetSpiFile, new List<string>()
                    {
                        info.ActionFileName,
                    });

                    converter.AddStep(targetSpiFile, stepIndex, 0, voiceIndex);
                    for (int i = 0; i < info.ActionEntryCount; i++)
                    {
                        converter.AddStep(targetSpiFile, stepIndex + i + 1, 2, actionIndex + i);
                    }

                    // SpiIndex records the first step used by this voice.
                    info.SpiIndex = stepIndex;
                    voiceIndex++;
                    actionIndex += info.ActionEntryCount;
                    stepIndex += 1 + info.ActionEntryCount;
                }
                else if (voice.EnableSplit)
                {
                    // For a split voice every voice part is added as a section first, so the
                    // section order is known before the steps refer to it; every part's step is
                    // then added at the same stepIndex.
                    var info = convertResultService.GetResult(voice);
                    foreach (var part in info.Parts.Where(o => o.Type == VoiceSplitPartType.Voice))
                    {
                        converter.AddVoiceSection(targetSpiFile, part.VoicePath, VoiceEncodingAlgorithm.Adpcm4, VoiceEncodingBandwidth.Unknown, voice.FactorValue);
                    }

                    foreach (var part in info.Parts.Select((o, i) => new Tuple<int, VoiceSplitPart>(i, o)))
                    {
                        var info1 = part.Item2;
                        if (info1.Type == VoiceSplitPartType.Mute)
                        {
                            // Mute time is converted from microseconds to milliseconds by integer
                            // division, so 2500 becomes 2.
                            converter.AddMuteSection(targetSpiFile, info1.MuteTimeInUs / 1000);
                            converter.AddStep(targetSpiFile, stepIndex, 3, muteIndex);
                            muteIndex++;
                        }
                        else if (info1.Type == VoiceSplitPartType.Voice)
                        {
                            // The part's position among voice parts is found by case-insensitive
                            // path, so with parts [Voice a, Mute, Voice b] and voiceIndex 4, part
                            // b maps to section 5; duplicate paths resolve to the first match.
                            var index1 = info.Parts.Where(o => o.Type == VoiceSplitPartType.Voice)
                                .Select((o, i) => new Tuple<int, VoiceSplitPart>(i, o))
                                .FirstOrDefault(o => string.Compare(o.Item2.VoicePath, info1.VoicePath, ignoreCase: true) == 0);
                            if (index1 != null)
                            {
                                converter.AddStep(targetSpiFile, stepIndex, 0, voiceIndex + index1.Item1);
                            }
                        }
                        else if (info1.Type == VoiceSplitPartType.Resource)
                        {
                            // A resource part points at the voice section of its source path; when
                            // no voice part matches, no step is added.
                            var index1 = info.Parts.Where(o => o.Type == VoiceSplitPartType.Voice)
                                .Select((o, i) => new Tuple<int, VoiceSplitPart>(i, o))
                                .FirstOrDefault(o => string.Compare(o.Item2.VoicePath, info1.VoiceSrcPath, ignoreCase: true) == 0);
                            if (index1 != null)
                            {
                                converter.AddStep(targetSpiFile, stepIndex, 0, voiceIndex + index1.Item1);
                            }
                        }
                    }

                    info.SpiIndex = stepIndex;
                    // voiceIndex advances by the number of voice sections added for this voice,
                    // keeping later indices aligned.
                    voiceIndex += info.Parts.Where(o => o.Type == VoiceSplitPartType.Voice).Count();
                    stepIndex++;
                }
                else
                {
                    // A plain voice takes one section and one step.
                    var info = convertResultService.GetResult(voice);
                    converter.AddVoiceSection(targetSpiFile, info.TargetFileName, VoiceEncodingAlgorithm.Adpcm4, VoiceEncodingBandwidth.Unknown, voice.FactorValue);
                    converter.AddStep(targetSpiFile, stepIndex, 0, voiceIndex);

                    info.SpiIndex = stepIndex;
                    voiceIndex++;
                    stepIndex++;
                }
            }

            // The melody database goes after all voices; its steps continue from stepIndex, one
            // per MIDI file, so with stepIndex 7 and three files it uses steps 7, 8 and 9 with
            // melody indices 0 to 2.
            if (provider.GetService<IMdbService>().HasMdb)
            {
                var program = provider.GetService<Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld>();
                var info = convertResultService.GetResult(program.MdbFile);
                converter.AddMelodyDatabaseSection(targetSpiFile, info.TargetFileName, info.MidiFileNames.Count());

                info.SpiIndex = stepIndex;
                var midiMeoldyIndex = 0;
                foreach (var add in info.MidiFileNames)
                {
                    converter.AddStep(targetSpiFile, stepIndex + midiMeoldyIndex, 1, midiMeoldyIndex);
                    midiMeoldyIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Copies every action file of the program into the output directory with one task per file.
    /// </summary>
    class NY5ToNX1ActionConverter
    {
        public static void Process(IServiceProvider provider, string outputDirectory, CancellationToken cancel)
        {
            var tasks = new List<Task>();
            var program = provider.GetService<Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld>();
            foreach (var kvp in program.ActionFiles)
            {
                tasks.Add(FileCopyTask.Create(kvp.Value, outputDirectory, provider, cancel));
            }


            // The directory is created only when at least one action file exists.
            if (tasks.Any())
            {
                provider.GetService<IFsService>().CreateDirectory(outputDirectory);
            }

            foreach (var task in tasks)
            {
                task.Start();
            }

            // Blocks until all copies finish; cancellation or a failed copy surfaces as an
            // exception to convertResources.
            Task.WaitAll(tasks.ToArray(), cancel);
        }
    }
}
