/*
 * Calls collectInformation on every step implementation in paths, background paths, macros,
 * subroutines and sentences, and reports progress after each call. The combined sequence is lazy:
 * Count and each foreach enumerate the program's collections again when they run.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class CollectInformationTask : IExecutionTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        private IServiceProvider provider;

        public CollectInformationTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var program = provider.GetService<QCodeProgram>();

            var steps = program.Paths.SelectMany(o => o.Value.StepsImpl)
                .Concat(program.Bg1Paths.SelectMany(o => o.Value.StepsImpl))
                .Concat(program.Bg2Paths.SelectMany(o => o.Value.StepsImpl))
                .Concat(program.Macros.SelectMany(o => o.Value.StepsImpl))
                .Concat(program.Subroutines.SelectMany(o => o.Value.StepsImpl))
                .Concat(program.Sentences.SelectMany(o => o.Value.StepsImpl));

            // Each step adds an equal share of 100. The running value is truncated to int after
            // each addition, so with 40 steps (2.5 each) the reported values go 2, 4, 6.
            var percentage = 100.0F / steps.Count();
            var value = 0;
            Progress.ProgressChange(value);

            foreach (var i in steps)
            {
                i.collectInformation(provider);
                value = (int)(value + percentage);
                Progress.ProgressChange(value);
            }

            // Calls collectInformation on every step again after the first loop has finished,
            // adding to the same progress value.
            foreach (var o in steps)
            {
                o.collectInformation(provider);
                value = (int)(value + percentage);
                Progress.ProgressChange(value);
            }

        }
    }
}
