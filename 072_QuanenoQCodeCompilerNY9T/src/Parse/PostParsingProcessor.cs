using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.InfoCollector;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    /// <summary>
    /// Runs after parsing: the ordered passes over the program model, then validation. It returns
    /// whether code generation may go ahead.
    /// </summary>
    class PostParsingProcessor
    {
        private readonly BuildEnvironment context;

        public IProgressHandler ProgressHandler { get; set; } = new NullProgressHandler();

        public PostParsingProcessor(BuildEnvironment context)
        {
            this.context = context;
        }

        /// <summary>
        /// The program is taken by ref to match the other processors; it is not replaced here.
        /// </summary>
        public bool Process(ref QCodeProgram prog)
        {
            var provider = context.ServiceProvider;
            var ec = provider.GetService<IErrorCollect>();

            // The passes run in exactly this order. Labels and ids come before references are
            // resolved, subroutine usage is scanned before step information is collected, step
            // information before the macro and sentence information, and the scan key defines
            // before the registers, which depend on them.
            var firstPasses = new SerialExecutionTaskCollection(context.CancelToken);
            if (prog.TouchkeyFile != null)
            {
                firstPasses.Add(new ConvertT9xSubTask(ec, context, prog.TouchkeyFile));
            }
            firstPasses
                .Add(new ReadActionLabelsTask(provider))
                .Add(new ExpandLoopSteps(provider))
                .Add(new SplitConditionalCommandTask(provider))
                .Add(new LabelCollectTask(provider))
                .Add(new AssignIdTask(provider))
                .Add(new ResolveReferenceTask(provider))
                .Add(new AssignAioPinsTask(provider))
                .Add(new ScanSubroutineTask(provider))
                .Add(new CollectInformationTask(provider));
            firstPasses.Progress = new RangeProgressHandler(ProgressHandler, 0, 40);
            firstPasses.Execute();

            new NY9TInfoCollector(ec, new RangeProgressHandler(ProgressHandler, 40, 50), context).CollectInfo(prog);

            var lastPasses = new SerialExecutionTaskCollection(context.CancelToken)
                .Add(new CalculateScankeyDefinesTask(provider))
                .Add(new AllocateRegisterTask(provider))
                .Add(new CalculateRefCountTask(provider))
                .Add(new ValidateTask(provider));
            lastPasses.Progress = new RangeProgressHandler(ProgressHandler, 50, 100);
            lastPasses.Execute();

            return prog.CanCodeGen;
        }
    }
}
