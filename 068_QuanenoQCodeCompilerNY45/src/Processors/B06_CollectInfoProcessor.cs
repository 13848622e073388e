/*
 * Fills in derived information on the program by running a fixed list of info collectors over it,
 * one after another on the calling thread.
 */
using System;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B06_CollectInfoProcessor : IProcessor
    {
        public int ProgressWeight { get { return 5; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            IErrorCollect collect = provider.GetService<IErrorCollect>();
            IProgramConfig config = provider.GetService<IProgramConfig>();
            // The collectors run in the order listed here, each over the whole program; only some
            // of them take the service provider.
            IProgramInfoCollector[] collectors = new IProgramInfoCollector[]
            {
                new ReferenceCollector(provider),
                new StepInfoCollector(provider),
                new ProgramInfoCollector(),
                new OutputStateInfoCollector(),
                new MacroInfoCollector(provider),
                new SentenceInfoCollector(provider),
                new PathInfoCollector(),
                new ActionConfigInfoCollector(),
            };

            // The handler is sized to the collector count, and each finished collector adds one
            // increment, so eight collectors give eight steps of progress.
            IProgressHandler ph = new IncrementProgressHandler(progress, collectors.Length);

            foreach (var item in collectors)
            {
                item.CollectInfo(prog);
                ph.ProgressChange(1);
            }
        }





    }
}
