/*
 * Resolves the references in the top-level steps of each path group with one shared
 * StepResolveVisitor. The groups are visited in a fixed order: foreground, BG1, BG2, IR-receive
 * paths, macros, subroutines and sentences. Progress moves up in steps of 14 after each of the
 * seven groups, from 0 to 84 and then to 100.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    internal class ResolveReferenceTask : IPostParsingTask
    {
        private IServiceProvider provider = null;
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public ResolveReferenceTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var pathSvc = provider.GetService<Services.IPathService>();
            var irSvc = provider.GetService<Services.IIrReceivePathService>();
            var macroSvc = provider.GetService<Services.IMacroService>();
            var subSvc = provider.GetService<Services.ISubroutineService>();
            var sentenceSvc = provider.GetService<Services.ISentenceService>();

            // One visitor instance serves all groups, so any state it keeps carries over from one
            // group to the next.
            var walker = new StepResolveVisitor(provider);
            foreach (var step in pathSvc.Paths.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(14);
            foreach (var step in pathSvc.Bg1Paths.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(28);
            foreach (var step in pathSvc.Bg2Paths.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(42);
            // IR-receive paths expose Steps rather than StepsImpl, so only the items that are Step
            // objects are resolved.
            foreach (var step in irSvc.Paths.SelectMany(o => o.Steps).OfType<Step>())
                step.Accept(walker);

            Progress.ProgressChange(56);
            foreach (var step in macroSvc.Macros.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(70);
            foreach (var step in subSvc.Subroutines.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(84);
            foreach (var step in sentenceSvc.Sentences.SelectMany(o => o.StepsImpl))
                step.Accept(walker);

            Progress.ProgressChange(100);
        }
    }
}
