/*
 * Converts a Q-Code source into a rewritten source for a target body, then writes a conversion
 * report. Convert compiles the source first through parse, model build, postParsing and
 * post-processing. Each failed phase returns early with its messages and an error code. Before
 * compiling, it swaps the operand service for a recording wrapper, so the wrapper sees every
 * register the program uses. Only after compilation succeeds does it register the conversion
 * services, convert resources, transform the raw source text and generate the report. That order
 * matters, because the same wrapper later hands out temporary registers numbered above the highest
 * register the program used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Core;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.Resources;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services.details;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class NY5ToIxbeZoQcConverter : IQcConverter
    {
        private RecordedOperandService newOperandService;

        public QcConvertResult Convert(IQcConvertConfig config)
        {
            // Starts as INTERNAL_ERROR, and each return path overwrites it. Exceptions are not
            // caught here, so they reach the caller.
            QcConvertResult ret = new QcConvertResult { Result = CompileResultCode.INTERNAL_ERROR };
            var messageProvider = createMessageProvider(config);

            var targetFolder = Path.GetDirectoryName(config.TargetFileName);
            var buildEnv = new BuildEnvironmentOld(config.SourceFileName, targetFolder, CompileOption.GenerateIntermdiateFile, new BufferOutputWriterProvider());

            // Wraps the environment's own operand service so lookups still go through it while
            // register use is recorded.
            var origin = buildEnv.ServiceProvider.GetService<IOperandService>();
            newOperandService = new RecordedOperandService(origin);
            buildEnv.ServiceProvider.Set(typeof(IOperandService), newOperandService);

            // Caller-supplied services are set after the recording operand service and before the
            // fixed NY45 services below.
            foreach (var service in config.ServiceInstance){
                buildEnv.ServiceProvider.Set(service.Item1,service.Item2);
            }

            buildEnv.ServiceProvider.Set(typeof(ICompileConfig), new QCodeBuildConfigNY45());
            // Resource slots live in a "qc_session" folder under the system temp path.
            buildEnv.ServiceProvider.Set(typeof(Quaneno.QCode.Compiler.Resources.IResourceSlotProvider),new Quaneno.QCode.Compiler.Resources.FolderResourceSlotProvider(Path.Combine(Path.GetTempPath(),"qc_session")));
            buildEnv.ServiceProvider.Set(typeof(IMessageProvider), messageProvider);
            buildEnv.ResourceManager = new CachedResourceConverter(config.ResourceSession,new Quaneno.QCode.Compiler.NY45.Resources.NY45ResourceConverterCollection());

            ((QCodeProgramOld)buildEnv.CurrentProgram).Messages = new MessageCollector(messageProvider);
            // The wrapper exposes HasError, which is checked right after parsing.
            var ec = new CheckErrorCollect(buildEnv.ServiceProvider.GetService<IErrorCollect>());
            var qcprogram = (QCodeProgramOld)buildEnv.CurrentProgram;

            var parser = new Syntax.QcParser(ec);
            Syntax.Tree tree;
            using (var stream = buildEnv.QcInput.Open()) {
                tree = parser.Parse(stream);
            }

            // Parse failures return PARSE_ERROR, while later phases detect failures through
            // collected messages and return COMPILE_ERROR.
            if (ec.HasError)
            {
                ret.AddMessages(qcprogram.Messages);
                ret.Result = CompileResultCode.PARSE_ERROR;
                return ret;
            }

            var builderFactory = new NY45.Builders.BuilderFactory(ec, qcprogram);

            new Quaneno.QCode.Compiler.Builders.ModelBuilder(builderFactory).Build(ec, tree, qcprogram,
                new NY45.Builders.ModelInitializer(ec, qcprogram)
            );

            // The model build reports problems through the program's messages, so any message at
            // all stops the conversion.
            if (qcprogram.Messages.Any())
            {
                ret.AddMessages(qcprogram.Messages);
                ret.Result = CompileResultCode.COMPILE_ERROR;
                return ret;
            }

            qcprogram.Context = buildEnv;
            qcprogram.postParsing();

            if (qcprogram.Messages.Any())
            {
                ret.AddMessages(qcprogram.Messages);
                ret.Result = CompileResultCode.COMPILE_ERROR;
                return ret;
            }

            var postProcess = new PostParsingProcessor { 
                ProgressHandler = new RangeProgressHandler(new NullProgressHandler(),10,80)
            };

            if (!postProcess.Process(qcprogram, buildEnv)) {
                ret.AddMessages(qcprogram.Messages);
                ret.Result = CompileResultCode.COMPILE_ERROR;
                return ret;
            }

            // Runs only after compilation has succeeded, so the recording operand service already
            // knows the highest register in use.
            initializeServiceProvider(buildEnv.ServiceProvider,config,newOperandService,config.ResourceSession);

            // Must follow initializeServiceProvider, because convertResources reads
            // IQcConvertConfig from the provider and that is where it gets registered.
            convertResources(buildEnv.ServiceProvider,config.ResourceSession,buildEnv.CancelToken);

            var removeCmdService = NY5ToIxbeZoTransformerFactory.Create(buildEnv.ServiceProvider);
            // The transform works on the source text re-read from disk, not on the parsed tree.
            var transformedSource =removeCmdService.Transform(File.ReadAllText(config.SourceFileName));

            // Encoding.UTF8 writes a byte order mark, and any existing target file is overwritten.
            File.WriteAllText(config.TargetFileName,transformedSource,System.Text.Encoding.UTF8);

            ret.ReportFileName = generateReport(buildEnv.ServiceProvider,messageProvider);
            ret.Result = CompileResultCode.SUCCESS;

            return ret;
        }

        #region initialization
        /// <summary>
        /// Registers the services the NY5 to IxbeZo rewrite looks up. The same settings object
        /// serves both the remove command service and the remove command setting.
        /// </summary>
        private void initializeServiceProvider(IServiceContainer provider, IQcConvertConfig config, RecordedOperandService newOperandService, Quaneno.Resources.ResourceSession resourceSession)
        {
            {
                provider.Set(typeof(IQioService),new Quaneno.QCode.Compiler.NY45.QcConverter.Services.details.QioService());

                // The setting gets the provider before the remaining services are registered.
                var cmdSetting = new  NY5ToIxbeZoCommandSupportSetting(provider);
                provider.Set(typeof(IQcConvertConfig),config);
                // Registering the recorder as the temporary register service makes new temporaries
                // start after the registers seen during compilation.
                provider.Set(typeof(Quaneno.QCode.Syntax.Transform.ITemporaryRegisterService),newOperandService);
                provider.Set(typeof(Quaneno.QCode.Compiler.NY45.QcConverter.Services.IRemoveCommandService),cmdSetting);
                provider.Set(typeof(Quaneno.QCode.Syntax.Transform.IRemoveCmdSetting),cmdSetting);
                provider.Set(typeof(Quaneno.QCode.Syntax.Transform.IOptionTransformSetting),Quaneno.QCode.Compiler.NY45.QcConverter.ToIxbeZo.NY5ToIxbeZoOptionSettingSimpleFactory.Create(config.TargetBody,provider));
                provider.Set(typeof(Quaneno.QCode.Compiler.NY45.QcConverter.Services.IConvertResultService),new Quaneno.QCode.Compiler.NY45.QcConverter.Services.details.ConvertResultService());

                var removeNotSupPath = new RemoveNotSupportPathSetting(config.TargetBody);
                provider.Set(typeof(Quaneno.QCode.Syntax.Transform.IRemovePathSetting),removeNotSupPath);

                var iopin = provider.GetService<Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo>();

                var error = provider.GetService<IErrorCollect>();

                Quaneno.QCode.Syntax.Transform.IPinRemappingService pinRemapping;
                // An explicit remapping in the config wins. Otherwise the default remapping for
                // the target body is loaded from the I/O pin info, with problems reported to the
                // error collector.
                if (config.PinRemapping!=null) {
                    pinRemapping = new PinRemappingService(config);
                }else{
                    pinRemapping = new ToIxbeZo.NY5ToIxbeZoPinRemapping(config.TargetBody);
                    ((ToIxbeZo.NY5ToIxbeZoPinRemapping)pinRemapping).LoadFrom(iopin,error);
                }
                provider.Set(typeof(Quaneno.QCode.Syntax.Transform.IPinRemappingService),pinRemapping);
            }
        }

        /// <summary>
        /// For example, "out\prog.qc" becomes "out\prog.spiprj".
        /// </summary>
        private string getSpiProjectFileName(IQcConvertConfig config) {
            return Path.ChangeExtension(config.TargetFileName,".spiprj");
        }

        private void convertResources(IServiceContainer provider, ResourceSession resourceSession, System.Threading.CancellationToken cancel) {
            var config = provider.GetService<IQcConvertConfig>();

                // Registers a resource converter built on the NY5-to-IxbeZo converter collection,
                // separate from the build environment's ResourceManager.
                provider.Set(typeof(Quaneno.Resources.IResourceConverter),new Quaneno.Resources.CachedResourceConverter(resourceSession,new NY5ToIxbeZoConverterCollection()));
                // Converted resources go into a "Converted Resources" folder next to the source
                // file.
                NY5ToIxbeZoResourceConverter.Process(getSpiProjectFileName(config),Path.Combine (Path.GetDirectoryName(config.SourceFileName),"Converted Resources"),provider,cancel);
        }
        #endregion

        #region Report Generation
        /// <summary>
        /// Validates the conversion into a message collector and gathers the user-facing names of
        /// converted files. It then writes an HTML report next to the target and returns the path
        /// actually used.
        /// </summary>
        private string generateReport(IServiceProvider provider, IMessageProvider messageProvider){
            var config = provider.GetService<IQcConvertConfig>();
            var messages = new OnlyOnceQcConvertMessageCollector(new DefautlQcConvertMessageCollector(messageProvider){
                TargetBody = config.TargetBody,
            },messageProvider);
            
            // The validator adds its findings to the message collector passed in.
            var convertValidator = new ToIxbeZo.NY5ToIxbeZoConvertValidator(config.TargetBody);
            
            convertValidator.Validate(messages,provider);

            // For example, "out\prog.qc" gives "out\prog.Convert Report.htm".
            var outputReport = Path.Combine (Path.GetDirectoryName(config.TargetFileName),Path.GetFileNameWithoutExtension(config.TargetFileName) + ".Convert Report.htm");
            var convertResult = provider.GetService<IConvertResultService>();

            var voiceService = provider.GetService<IVoiceFileService>();
            var mdbService = provider.GetService<IMdbService>();
            var findUserFileService = provider.GetService<IFindUserFileService>();
            var fsService = provider.GetService<IFsService>();

            var program = provider.GetService<QCodeProgramOld>();
            var convertedFiles = new List<string>();

            // Lists each voice file, the MDB file if one exists, and each action file, all under
            // their user-facing names.
            foreach(var item in voiceService.AllVoiceFile){
                convertedFiles.Add(findUserFileService.FindUserFile(item.FileName.Text));
            }

            if (mdbService.HasMdb){
                convertedFiles.Add(findUserFileService.FindUserFile(mdbService.Md3.FileName));
            }

            foreach(var item in program.ActionFiles.Select(kvp=>kvp.Value)){
                convertedFiles.Add(findUserFileService.FindUserFile(item.FileName));
            }
            
            // SafeCreateAndOpenFile can hand back a different path through its out parameter, and
            // that path is the one returned.
            using ( var stream = fsService.SafeCreateAndOpenFile(outputReport,out outputReport))
            {
                var reportConfig = new ConvertReportConfig{
                    Lang = LangUtil.ConvertToLang(config.Lang),
                    Date = DateTime.Now,
                    Tool = getTool(config.Tool),
                    Messages = messages.Messages,
                    OutputStream = stream,
                    SourceFileName = config.SourceFileName,
                    TargetBody = config.TargetBody,
                    ConvertedFiles = convertedFiles,
                    ConvertedPath = Path.Combine(Path.GetDirectoryName(config.SourceFileName),"Converted Resources"),
                };

                new ConvertReportGenerator().Generate(reportConfig);
            }
            return outputReport;
        }
        /// <summary>
        /// Uses the explicit tool name if it is non-empty. Otherwise it uses the product name
        /// attribute of the entry assembly, and failing that a fixed fallback string.
        /// </summary>
        private string getTool(string tool){
            if (!string.IsNullOrEmpty(tool)) { return tool;}
            
            else if(System.Reflection.Assembly.GetEntryAssembly().GetCustomAttributes(typeof(Quaneno.Core.QuanenoProductNameAttribute),true) is object[] attr 
                && attr.Length>0
                && attr[0] is Quaneno.Core.QuanenoProductNameAttribute nameAttr
            ){
                return nameAttr.ProductName;
            }

            return "Q-Code_Demo 6.60";
        }
        #endregion

        /// <summary>
        /// Messages are produced in the language given by config.Lang.
        /// </summary>
        private IMessageProvider createMessageProvider(IQcConvertConfig config)
        {
            return new Quaneno.QCode.Compiler.Service.details.MessageProvider(LangUtil.ConvertToLang(config.Lang));
        }
    }
}
