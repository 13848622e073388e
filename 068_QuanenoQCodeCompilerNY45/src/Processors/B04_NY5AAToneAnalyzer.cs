/*
 * Runs the tone analysis over the program only when the selected chip group is NY5AA; for any
 * other chip group the step just reports full progress.
 */
using System;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Resources;
using Quaneno.Audio;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Processors;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    internal class B04_NY5AAToneAnalyzer : IProcessor
    {
        public int ProgressWeight { get { return 2; } }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            IOptionService option = provider.GetService<IOptionService>();
            if (option.ChipGroup != ChipGroup.NY5AA)
            {
                progress.ProgressChange(100);
                return;
            }
            // The analyzer is built over the whole program and analyze() is called once; progress
            // is reported only after it returns.
            ToneAnalyzer ta = new ToneAnalyzer(prog);
            ta.analyze();
            progress.ProgressChange(100);
        }
    }
}
