using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    /// <summary>
    /// Rewrites every conditional that has inline true or false blocks into jumps between generated
    /// paths, for each thread, and registers the new paths.
    /// </summary>
    internal class SplitConditionalStatementTask : IPostParsingTask
    {
        private readonly IServiceProvider provider;

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public SplitConditionalStatementTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var pathService = provider.GetService<IPathService>();
            var allpaths = new List<IQCodePath>();

            // Splitting edits the original paths' step lists in place; the generated paths are
            // gathered and added after each walk.
            foreach (var path in pathService.Paths.ToList())
                allpaths.AddRange(splitPath(path, createFgPath, createFgJumpStep));
            Progress.ProgressChange(33);

            foreach (var path in pathService.Bg1Paths.ToList())
                allpaths.AddRange(splitPath(path, createBg1Path, createBgJumpStep));
            Progress.ProgressChange(66);

            foreach (var path in pathService.Bg2Paths.ToList())
                allpaths.AddRange(splitPath(path, createBg2Path, createBgJumpStep));
            Progress.ProgressChange(99);

            foreach (var p in allpaths.OfType<QCodePath>())
                pathService.Add(p);
            foreach (var p in allpaths.OfType<QCodeBgPath1>())
                pathService.Add(p);
            foreach (var p in allpaths.OfType<QCodeBgPath2>())
                pathService.Add(p);

            Progress.ProgressChange(100);
        }

        /// <summary>
        /// Splits one path, then each generated path, since the true, false and remaining parts can
        /// hold further conditionals.
        /// </summary>
        private IEnumerable<IQCodePath> splitPath(IQCodePath path,
            Func<string, List<Step>, IQCodePath> createPath,
            Func<string, Step> createStep)
        {
            var splitedPaths = splitPathBody(path.Steps, createPath, createStep).ToList();
            var allPaths = new List<IQCodePath>(splitedPaths);
            foreach (var sp in splitedPaths)
                allPaths.AddRange(splitPath(sp, createPath, createStep));
            return allPaths;
        }

        /// <summary>
        /// Handles the first conditional with inline blocks at this level; later ones end up in the
        /// remainder path and are handled by the recursion in splitPath.
        /// </summary>
        private IEnumerable<IQCodePath> splitPathBody(IList<IQCodeStep> steps,
            Func<string, List<Step>, IQCodePath> createPath,
            Func<string, Step> createStep)
        {
            var splitedPaths = new List<IQCodePath>();

            // Composite steps are split from their inner steps plus a trailing jump label, so the
            // generated paths can come back to that label.
            foreach (var step in steps.OfType<ICompositeStepAllowsConditionalJump>())
            {
                var localSteps = step.Steps
                    .Concat(new IQCodeStep[] { new StepSystemFunctionJumpLabel() { Name = step.JumpLabelName } })
                    .ToList();
                splitedPaths.AddRange(splitPathBody(localSteps, createPath, createStep));
            }

            var conditional = steps.OfType<StepConditionalBase>()
                .FirstOrDefault(o => o.TrueSteps != null || o.FalseSteps != null);
            if (conditional == null)
                return splitedPaths;

            var tskip = conditional.TrueSteps == null ? null : new List<Step>(conditional.TrueSteps);
            var fskip = conditional.FalseSteps == null ? null : new List<Step>(conditional.FalseSteps);

            // Everything after the conditional becomes the remainder, which is cut from this path.
            var remain = steps.SkipWhile(o => o != conditional).Skip(1).Cast<Step>().ToList();
            foreach (var step in remain)
                steps.Remove(step);

            conditional.TrueSteps = null;
            conditional.FalseSteps = null;

            // One id is shared by the remainder, true and false paths, e.g. @vpath_true7 alongside
            // @vpath_remain7.
            int id = StepIdCounter.GetId();
            string remainName = string.Empty;
            if (remain.Count > 0)
            {
                remainName = string.Format("@vpath_remain{0}", id);
                splitedPaths.Add(createPath(remainName, remain));
            }

            if (tskip != null)
            {
                // Each branch ends by jumping to the remainder, so flow rejoins after the
                // conditional.
                if (remain.Count > 0)
                    tskip.Add(createStep(remainName));
                var vpathTrue = createPath(string.Format("@vpath_true{0}", id), tskip);
                conditional.TruePath = new NameModel(vpathTrue.Name, null);
                splitedPaths.Add(vpathTrue);
            }

            if (fskip != null)
            {
                if (remain.Count > 0)
                    fskip.Add(createStep(remainName));
                var vpathFalse = createPath(string.Format("@vpath_false{0}", id), fskip);
                conditional.FalsePath = new NameModel(vpathFalse.Name, null);
                splitedPaths.Add(vpathFalse);
            }
            else if (conditional.FalsePath == null && remain.Count != 0)
            {
                conditional.FalsePath = new NameModel(remainName, null);
            }

            return splitedPaths;
        }

        /// <summary>
        /// Every moved step is re-parented to the new path.
        /// </summary>
        private IQCodePath createFgPath(string name, List<Step> steps)
        {
            var path = new QCodePath() { Name = name };
            path.StepsImpl.AddRange(steps);
            foreach (var o in path.StepsImpl)
            {
                o.ParentPath = path;
                o.FgPath = path;
            }
            return path;
        }

        private Step createFgJumpStep(string target)
        {
            return new StepPath() { Name = target };
        }

        private IQCodePath createBg1Path(string name, List<Step> steps)
        {
            var path = new QCodeBgPath1() { Name = name, UsedNormally = true, UsedInInterrupt = false };
            path.StepsImpl.AddRange(steps);
            foreach (var o in path.StepsImpl)
            {
                o.ParentPath = path;
                o.BgPath = path;
            }
            return path;
        }

        private IQCodePath createBg2Path(string name, List<Step> steps)
        {
            var path = new QCodeBgPath2() { Name = name, UsedNormally = true, UsedInInterrupt = false };
            path.StepsImpl.AddRange(steps);
            foreach (var o in path.StepsImpl)
            {
                o.ParentPath = path;
                o.BgPath = path;
            }
            return path;
        }

        private Step createBgJumpStep(string target)
        {
            return new StepBgPath() { Name = target };
        }
    }
}
