/*
 * Turns each conditional step that carries inline true or false step lists into jumps to generated
 * paths. For every foreground, first background and second background path, split_path_body cuts
 * the path after its first such conditional, moves the following steps into a remain path, and
 * moves each branch's steps into its own path ending with a jump to the remain path. split_path
 * repeats this on every generated path until none yields more. Original paths are changed in
 * place; the generated ones are gathered by name and added to the path service at the end.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    internal class SplitConditionalStatements : IProgramInfoCollector
    {
        private IServiceProvider provider;

        public IProgressHandler ProgressHandler { get; set; }
                = new NullProgressHandler();

        public SplitConditionalStatements(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo()
        {
            IPathService pathService = provider.GetService<IPathService>();
            // Generated paths from all three threads collect here, keyed by name, before any is
            // handed to the path service.
            QCodeElementCollection<IQCodePath> allpaths
                = new QCodeElementCollection<IQCodePath>();

            foreach (var path in pathService.Paths)
            {
                // Foreground paths use the foreground factory and StepPath jumps; both background
                // kinds below use StepBgPath jumps.
                foreach (var splitedPath in split_path(path, createFgPath, createFgJumpStep))
                {
                    allpaths.Add(splitedPath.Name, splitedPath);
                }
            }

            ProgressHandler.ProgressChange(33);

            foreach (var path1 in pathService.Bg1Paths)
            {
                foreach (var splitedPath in split_path(path1, createBg1Path, createBgJumpStep))
                {
                    allpaths.Add(splitedPath.Name, splitedPath);
                }
            }

            ProgressHandler.ProgressChange(66);

            foreach (var path2 in pathService.Bg2Paths)
            {
                foreach (var splitedPath in split_path(path2, createBg2Path, createBgJumpStep))
                {
                    allpaths.Add(splitedPath.Name, splitedPath);
                }
            }

            ProgressHandler.ProgressChange(99);

            foreach (var splitedPath in allpaths.Select(o=>o.Value).OfType<QCodePath>())
            {
                pathService.Add(splitedPath);
            }

            foreach (var splitedPath in allpaths.Select(o => o.Value).OfType<QCodeBgPath1>())
            {
                pathService.Add(splitedPath);
            }

            foreach (var splitedPath in allpaths.Select(o => o.Value).OfType<QCodeBgPath2>())
            {
                pathService.Add(splitedPath);
            }

            ProgressHandler.ProgressChange(100);
        }

        /// <summary>
        /// Returns every path generated from path, directly or through deeper splits, or an empty
        /// array when nothing in it splits.
        /// </summary>
        private IEnumerable<IQCodePath> split_path(IQCodePath path,
            Func<string, List<Step>, IQCodePath> create_path,
            Func<string, Step> create_step)
        {
            IEnumerable<IQCodePath> splitedPaths = split_path_body(path.Steps, create_path, create_step);
            if (!splitedPaths.Any())
            {
                return new IQCodePath[] { }; //何もせずに戻る．
            }

            List<IQCodePath> allPaths = new List<IQCodePath>();
            allPaths.AddRange(splitedPaths);

            // A generated path can still hold later conditionals, such as a remain path holding
            // the steps after the first one, so each is split again; recursion stops once a path
            // yields nothing.
            foreach (var sp in splitedPaths)
            {
                var jpaths = split_path(sp, create_path, create_step);
                allPaths.AddRange(jpaths);
            }

            return allPaths;
        }

        private IEnumerable<IQCodePath> split_path_body(IList<IQCodeStep> steps,
            Func<string, List<Step>, IQCodePath> create_path,
            Func<string, Step> create_step)
        {
            List<IQCodePath> splitedPaths = new List<IQCodePath>();

            // Steps of a composite that allows conditional jumps are split as a separate list with
            // a jump label named by its JumpLabelName appended, so a remain path split from that
            // list ends with the label.
            foreach (var step in steps.OfType<ICompositeStepAllowsConditionalJump>())
            {
                List<IQCodeStep> localSteps =
                    step.Steps.Cast<IQCodeStep>().Concat(new StepSystemFunctionJumpLabel[] 
                    {
                        new StepSystemFunctionJumpLabel()
                        {
                            Name = step.JumpLabelName,
                        }
                    }).ToList();

                if (localSteps.Any())
                {
                    IEnumerable<IQCodePath> localSplitedPaths = split_path_body(localSteps, create_path, create_step);
                    splitedPaths.AddRange(localSplitedPaths);
                }
            }

            // Only the first conditional with an inline branch is handled per call; later ones
            // land in the remain path and are handled by the recursion.
            var conditional = steps.OfType<StepConditionalBase>()
                .FirstOrDefault(o => o.TrueSteps != null||o.FalseSteps != null);
            if (conditional == null)
            {
                return splitedPaths;
            }

            // Branch lists are copied before TrueSteps and FalseSteps are cleared below; a null
            // list means that branch has no inline steps and gets no path.
            List<Step> tskip = null;
            if (conditional.TrueSteps != null)
            {
                tskip = new List<Step>();
                tskip.AddRange(conditional.TrueSteps);
            }

            List<Step> fskip = null;
            if (conditional.FalseSteps != null)
            {
                fskip = new List<Step>();
                fskip.AddRange(conditional.FalseSteps);
            }

            List<Step> remain = new List<Step>();
            // Example: for steps A, C, B, D with C the conditional, remain is C, B, D and then B,
            // D once C is dropped; A and C stay in the original list.
            remain.AddRange(steps.SkipWhile(o => o != conditional).Cast<Step>());
            remain.RemoveAt(0); //先頭のconditionalは不要．

            foreach (var step in remain)
            {
                steps.Remove(step);
            }

            // Clearing the inline lists means a later pass over any list still holding this
            // conditional does not split it again.
            conditional.TrueSteps = null;
            conditional.FalseSteps = null;

            string pathname_remain = string.Empty;
            // One id serves the whole split, so its remain, true and false paths share a suffix.
            int id = StepIdCounter.GetId();
            if (remain.Count > 0)
            {
                pathname_remain = string.Format("@vpath_remain{0}", id);
                var vpath_remain = create_path(pathname_remain, remain);
                splitedPaths.Add(vpath_remain);
            }

            if (tskip != null)
            {
                // When steps follow the conditional, the branch path ends with a jump to the
                // remain path so control rejoins them; with none, the branch just ends.
                if (remain.Count > 0)
                {
                    tskip.Add(create_step(pathname_remain));
                }

                var vpath_true = create_path(string.Format("@vpath_true{0}", id), tskip);
                conditional.TruePath = new NameModel(vpath_true.Name, null);
                splitedPaths.Add(vpath_true);
            }

            if (fskip != null)
            {
                if (remain.Count > 0)
                {
                    fskip.Add(create_step(pathname_remain));
                }

                var vpath_false = create_path(string.Format("@vpath_false{0}", id), fskip);
                conditional.FalsePath = new NameModel(vpath_false.Name, null);
                splitedPaths.Add(vpath_false);
            }
            else if(conditional.FalsePath == null && remain.Count != 0)
            {
                // With no inline false steps and no FalsePath, the false outcome goes straight to
                // the remain path. Continuing the example with TrueSteps T1 only: the true path is
                // T1 then a jump to the remain path, and FalsePath names the remain path, so both
                // outcomes reach B, D.
                conditional.FalsePath = new NameModel(pathname_remain, null);
            }

            return splitedPaths;
        }

        /// <summary>
        /// Each factory gives every moved step its new ParentPath and thread link: this one sets
        /// FgPath and a new PathType, the background ones set BgPath. Every generated path is
        /// marked used normally and not in interrupts.
        /// </summary>
        private IQCodePath createFgPath(string name, IEnumerable<Step> steps)
        {
            QCodePath path = new QCodePath()
            {
                Name = name,
                Type = new PathType(),
                UsedNormally = true,
                UsedInInterrupt = false
            };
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
            return new StepPath()
            {
                Name = target,
            };
        }

        private IQCodePath createBg1Path(string name, IEnumerable<Step> steps)
        {
            QCodeBgPath1 path = new QCodeBgPath1()
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false,
            };
            path.StepsImpl.AddRange(steps);

            foreach (var o in path.StepsImpl)
            {
                o.ParentPath = path;
                o.BgPath = path;
            }

            return path;
        }

        private IQCodePath createBg2Path(string name, IEnumerable<Step> steps)
        {
            QCodeBgPath2 path = new QCodeBgPath2()
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false,
            };
            path.StepsImpl.AddRange(steps);

            foreach (var o in path.StepsImpl)
            {
                o.ParentPath = path;
                o.BgPath = path;
            }

            return path;
        }

        /// <summary>
        /// The same StepBgPath jump serves both background kinds.
        /// </summary>
        private Step createBgJumpStep(string target)
        {
            return new StepBgPath()
            {
                Name = target,
            };
        }
    }
}
