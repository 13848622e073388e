/*
 * Runs three program-info collectors over a QCodeProgram in a fixed order and reports progress as
 * each finishes. The output-state collector receives the IProgramConfig from the build
 * environment's service provider, and the sentence collector receives the provider itself.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Messages;
using Quaneno.QCode.Compiler.NY9T.InfoCollector.impls;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Options;

namespace Quaneno.QCode.Compiler.NY9T.InfoCollector
{
    internal class NY9TInfoCollector
    {
        private readonly BuildEnvironment context;
        private readonly IErrorCollect ec;
        private readonly IProgressHandler progress;
        public NY9TInfoCollector(IErrorCollect ec, IProgressHandler progress, BuildEnvironment context)
        {
            this.progress = progress;
            this.context = context;
            this.ec = ec;
        }

        public void CollectInfo(QCodeProgram prog)
        {
            var serviceProvider = this.context.ServiceProvider;
            var config = serviceProvider.GetService<IProgramConfig>();

            var all = new IProgramInfoCollector[]{
                    new OutputStateInfoCollector(config),
                    new MacroInfoCollector(),
                    new SentenceInfoCollector(serviceProvider),
            };
            // Sized to the collector count, so three steps of one each complete the progress
            // range.
            IncrementProgressHandler progressHandler = new IncrementProgressHandler(this.progress, all.Length);
            foreach (var collctor in all)
            {
                collctor.CollectInfo(prog);
                progressHandler.ProgressChange(1);
            }
        }
    }
}
