/*
 * Marks subroutines as used by scanning every step whose type is SUBROUTINE. Steps from foreground
 * paths, both background path sets, IR receive paths and sentences set UseLevel4 on the named
 * subroutine when the subroutine service reports it exists. A second pass then sets UseLevel5 on
 * each subroutine that another subroutine calls. Both passes only read the step collections, and
 * they write flags only on subroutines already registered, so a name with no matching subroutine
 * is skipped silently. Progress is reported as 0 at the start and 100 at the end.
 */
using System;
using System.Linq;
using Quaneno.Core;
using System.Resources;
using System.Threading;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class ScanSubroutine : IProcessor
    {
        public int ProgressFactor
        {
            get { return 1; }
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            if (progress != null) progress.ProgressChange(0);

            // Cast on each path collection throws InvalidCastException if an element is not the
            // expected concrete path type.
            var pathService = provider.GetService<IPathService>();
            var subService = provider.GetService<ISubroutineService>();

            // FG
            foreach (var step in from o in pathService.Paths.Cast<QCodePath>().SelectMany(o => o.StepsImpl, (path, step) => new { path = path, step = step })
                                 where o.step.Type == StepType.SUBROUTINE
                                 select o.step)
            {
                // Exists guards Get, so a call to an undefined subroutine name leaves no mark and
                // raises nothing here.
                if (subService.Exists(step.Name))
                    subService.Get(step.Name).UseLevel4 = true;
            }

            // BG1
            foreach (var step in from o in pathService.Bg1Paths.Cast<QCodeBgPath1>().SelectMany(o => o.StepsImpl, (bg1, step) => new { bg1 = bg1, step = step })
                                 where o.step.Type == StepType.SUBROUTINE
                                 select o.step)
            {
                if (subService.Exists(step.Name))
                    subService.Get(step.Name).UseLevel4 = true;
            }

            // BG2
            foreach (var step in from o in pathService.Bg2Paths.Cast<QCodeBgPath2>().SelectMany(o => o.StepsImpl, (bg2, step) => new { bg2 = bg2, step = step })
                                 where o.step.Type == StepType.SUBROUTINE
                                 select o.step)
            {
                if (subService.Exists(step.Name))
                    subService.Get(step.Name).UseLevel4 = true;
            }

            // IR paths
            var irPathService = provider.GetService<IIrReceivePathService>();
            // IR receive paths expose Steps rather than StepsImpl, so OfType<Step> keeps only Step
            // instances and skips elements of any other type.
            foreach (var step in from o in irPathService.Paths.Cast<IQCodeIrReceivePath>().SelectMany(ir => ir.Steps.OfType<Step>(), (ir, step) => new { ir = ir, step = step })
                                 where o.step.Type == StepType.SUBROUTINE
                                 select o.step)
            {
                if (subService.Exists(step.Name))
                    subService.Get(step.Name).UseLevel4 = true;
            }

            // Sentences
            var sentenceService = provider.GetService<ISentenceService>();
            foreach (var step in from o in sentenceService.Sentences.Cast<QCodeSentence>().SelectMany(sentence => sentence.StepsImpl, (sentence, step) => new { sentence = sentence, step = step })
                                 where o.step.Type == StepType.SUBROUTINE
                                 select o.step)
            {
                if (subService.Exists(step.Name))
                    subService.Get(step.Name).UseLevel4 = true;
            }

            // dependency of sub routines
            foreach (var path in subService.Subroutines)
            {
                // This pass covers every subroutine in the service, whether or not the first pass
                // marked it, and looks only at that subroutine's direct calls.
                foreach (var step in from o in path.StepsImpl where o.Type == StepType.SUBROUTINE select o)
                {
                    // Names are lowered before comparing, so a subroutine Foo calling foo counts
                    // as a self reference and is skipped. The lowered name is also what Exists and
                    // Get receive.
                    var name = step.Name.ToLower();
                    if (name == path.Name.ToLower())
                        continue;   // Ignore self reference, no use and avoid mark.

                    if (subService.Exists(name))
                        subService.Get(name).UseLevel5 = true;
                }
            }

            if (progress != null) progress.ProgressChange(100);
            return;
        }
    }
}
