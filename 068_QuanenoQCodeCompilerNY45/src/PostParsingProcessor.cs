/*
 * Runs the post-parse stages over a parsed program. It picks a resource factory from the program's
 * chip family, then passes the program through a fixed list of processors in array order. The
 * caller's 0–100 progress range is split among the processors by weight. All stages share the same
 * program object and service provider. The result is the program's CanCodeGen flag after the last
 * stage; the loop never stops early, so every processor runs.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Processors;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY45
{
    class PostParsingProcessor
    {
        IResourceFactory resourceFactory;
        IServiceProvider provider;

        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        public bool Process(QCodeProgramOld prog, BuildEnvironmentOld context)
        {
            // Only NY4 and NY5 pick a factory; any other family leaves resourceFactory as it was,
            // null on a fresh instance, and that value is what the two factory-taking processors
            // receive.
            switch (prog.Option.ChipFamily)
            {
                case ChipFamily.NY4:
                    resourceFactory = new NY4ResourceFactory(context);
                    break;
                case ChipFamily.NY5:
                    resourceFactory = new NY5ResourceFactory(context);
                    break;
            }

            provider = context.ServiceProvider;
            var msgProvider = provider.GetService<IMessageProvider>();

            var processors = new IProcessor[]
            {
                new B01_ExpandLoopSteps(),
                new B01_SplitConditionalProcessor(),
                new B02_LabelScanProcessor(),
                new B03_AssignElementIdProcessor(),
                new B04_NY5AAToneAnalyzer(),
                new B04_EncoderMdbProcessor(resourceFactory),
                new B05_ActionLabelProcessor(),
                new B06_CollectInfoProcessor(),
                new B07_ScanSubroutineProcessor(),
                new B08_TimebaseModifyProcessor(),
                new B09_EncodeResourceProcessor(resourceFactory),
                new B10_AssignAioPinsProcessor(),
                new B11_EncoderAioProcessor(),
                new B12_TelrevanChannelProcessor(),
                new B13_AllocateRegisterProcessor(),
                new B14_CalcRefCountProcessor(),
                new B15_ValidateProcessor()
            };

            int current = 0;
            var total = processors.Sum(p => p.ProgressWeight);
            // The per-weight share is truncated: if the weights sum to 17, 100/17 gives 5, so a
            // weight-1 stage gets a 5-point range and the last range ends at 85.
            var weight = (int)(100.0f / total);

            foreach (var processor in processors)
            {
                var proc_scale = weight * processor.ProgressWeight;
                var handler = new RangeProgressHandler(ProgressHandler, current, current + proc_scale);
                processor.Execute(provider, prog, handler);
                current += proc_scale;
            }

            return prog.CanCodeGen;
        }
    }
}
