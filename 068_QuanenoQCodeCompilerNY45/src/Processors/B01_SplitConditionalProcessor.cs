/*
 * Moves the inline branches of conditional steps out into separately named paths, for foreground,
 * background-1 and background-2 paths. For each path, the steps after the first conditional that
 * has a branch become a "remain" path. Each branch becomes its own path, which ends with a jump to
 * the remain path. The conditional then refers to these paths by name. New paths are split again
 * until no branches are left. All generated paths are collected first and then added to the
 * program collection that matches their concrete type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Processors
{
    using TryCreatePath = Func<string, List<Quaneno.QCode.Compiler.NY45.Model.Step>, IQCodePath>;
    using TryCreateStep = Func<string, Model.Step>;

    class B01_SplitConditionalProcessor : IProcessor
    {

        public int ProgressWeight
        {
            get { return 1; }
        }

        public void Execute(IServiceProvider provider, QCodeProgramOld prog, IProgressHandler progress)
        {
            // Generated paths are gathered here and added to prog only after all three loops, so
            // the program's collections are not changed while they are being enumerated.
            var ary = new QCodeElementCollection<IQCodePath>();

            foreach (var pair in prog.Paths)
            {
                // Foreground paths get QCodePath results and StepPath jumps; both background kinds
                // below use StepBgPath jumps with their own path class.
                foreach (var p in split_path(pair.Value, createFgPath, createFgJumpStep))
                {
                    ary.Add(p.Name, p);
                }
            }
            progress.ProgressChange(30);

            foreach (var pair in prog.Bg1PathsImpl)
            {
                foreach (var p in split_path(pair.Value, createBg1Path, createBgJumpStep))
                {
                    ary.Add(p.Name, p);
                }
            }
            progress.ProgressChange(60);

            foreach (var pair in prog.Bg2PathsImpl)
            {
                foreach (var p in split_path(pair.Value, createBg2Path, createBgJumpStep))
                {
                    ary.Add(p.Name, p);
                }
            }
            progress.ProgressChange(90);

            // Each path is routed back by its concrete class: QCodePath to Paths, QCodeBgPath1 to
            // Bg1PathsImpl, QCodeBgPath2 to Bg2PathsImpl.
            foreach (var p in ary.Select(o => o.Value).OfType<QCodePath>())
            {
                prog.Paths.Add(p.Name, p);
            }

            foreach (var p in ary.Select(o => o.Value).OfType<QCodeBgPath1>())
            {
                prog.Bg1PathsImpl.Add(p.Name, p);
            }

            foreach (var p in ary.Select(o => o.Value).OfType<QCodeBgPath2>())
            {
                prog.Bg2PathsImpl.Add(p.Name, p);
            }

            progress.ProgressChange(100);
        }

        /// <summary>
        /// Builds a foreground path marked as used normally and not in interrupts, and adopts the
        /// given steps.
        /// </summary>
        IQCodePath createFgPath(string name, IEnumerable<Model.Step> steps)
        {
            var path = new QCodePath
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            path.StepsImpl.AddRange(steps);

            // Moved steps are re-parented, so that ParentPath and FgPath point at the new path
            // rather than the one they came from.
            foreach (Step step in path.StepsImpl)
            {
                step.ParentPath = path;
                step.FgPath = path;
            }

            return path;
        }

        Step createFgJumpStep(string targetName)
        {
            return new StepPath { Name = targetName };
        }

        /// <summary>
        /// Same as createFgPath, but the steps get BgPath instead of FgPath.
        /// </summary>
        IQCodePath createBg1Path(string name, IEnumerable<Model.Step> steps)
        {
            var path = new QCodeBgPath1
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            path.StepsImpl.AddRange(steps);

            foreach (Step step in path.StepsImpl)
            {
                step.ParentPath = path;
                step.BgPath = path;
            }

            return path;
        }

        IQCodePath createBg2Path(string name, IEnumerable<Model.Step> steps)
        {
            var path = new QCodeBgPath2
            {
                Name = name,
                UsedNormally = true,
                UsedInInterrupt = false
            };

            path.StepsImpl.AddRange(steps);

            foreach (Step step in path.StepsImpl)
            {
                step.ParentPath = path;
                step.BgPath = path;
            }

            return path;
        }

        Model.Step createBgJumpStep(string targetName)
        {
            return new StepBgPath { Name = targetName };
        }

        /// <summary>
        /// path中のif-then-elseの分岐をpathとして分離する。
        /// </summary>
        IEnumerable<IQCodePath> split_path(IQCodePath path, TryCreatePath create_path, TryCreateStep create_step)
        {
            var steps = path.Steps;
            // split_path_body removes the split-off steps from path's own list. The new paths are
            // then split recursively, because a remain or branch path can still hold conditionals.
            // An empty result ends the recursion. Example: [A, If(T:[B]), C, If2(T:[D]), E] gives
            // remain [C, If2, E] and true [B, jump remain]; recursing on remain then splits If2.
            var splitPaths = split_path_body(path.Steps, create_path, create_step);
            if (!splitPaths.Any())
                return new IQCodePath[] { };

            var ret = new List<IQCodePath>();
            ret.AddRange(splitPaths);
            foreach (var p in splitPaths)
            {
                var r = split_path(p, create_path, create_step);
                ret.AddRange(r);
            }
            return ret;
        }
        IEnumerable<IQCodePath> split_path_body(IList<IQCodeStep> steps, TryCreatePath create_path, TryCreateStep create_step)
        {
            var paths = new List<IQCodePath>();

            // コンパイラの中には stepIf が ネストしたものがあるので、最初に展開する。
            foreach (var compositeStep in steps.OfType<ICompositeStepAllowsConditionalJump>())
            {
                // Composite steps are split as a fresh list of their inner steps plus a trailing
                // jump label named JumpLabelName. Removals in the recursive call therefore touch
                // this copy, not compositeStep.Steps, while branch clearing still changes the
                // shared step objects.
                var step = new List<IQCodeStep>(compositeStep.Steps.Concat(new[] { new StepSystemFunctionJumpLabel { Name = compositeStep.JumpLabelName } }));
                if (step.Any())
                {
                    var resultPath = split_path_body(step, create_path, create_step);
                    paths.AddRange(resultPath);
                }
            }

            // Only the first conditional that still has a branch is handled per call; later ones
            // fall into the remain path and are handled by the recursion in split_path.
            var conditional = steps.OfType<StepConditionalBase>().FirstOrDefault(o => o.TrueSteps != null || o.FalseSteps != null);
            if (conditional == null) return paths;

            List<Model.Step> truePath = null;
            if (conditional.TrueSteps != null)
            {
                truePath = new List<Model.Step>();
                // Branch lists are copied before TrueSteps and FalseSteps are cleared below.
                truePath.AddRange(conditional.TrueSteps);
            }

            List<Model.Step> falsePath = null;
            if (conditional.FalseSteps != null)
            {
                falsePath = new List<Model.Step>();
                falsePath.AddRange(conditional.FalseSteps);
            }

            var remainPath = new List<Model.Step>();
            // SkipWhile keeps the conditional itself as the first element, and RemoveAt(0) drops
            // it. The list is never empty here, because the conditional was found in steps.
            remainPath.AddRange(steps.SkipWhile(o => o != conditional).Cast<Step>());
            remainPath.RemoveAt(0);

            foreach (var x in remainPath)
            {
                steps.Remove(x); // P. もとpathからは抜く。
            }

            // Clearing the branches keeps FirstOrDefault above from picking this conditional
            // again, which would otherwise split it endlessly.
            conditional.TrueSteps = null;
            conditional.FalseSteps = null;


            // falsePathとは残りの部分。
            string remainPathName = String.Empty;

            // One id names all paths from this conditional; for example, id 7 gives
            // @vpath_remain7, @vpath_true7 and @vpath_false7.
            int counter = StepIdCounter.GetId();

            if (remainPath.Count > 0)
            {
                remainPathName = "@vpath_remain" + counter;
                var created_path = create_path(remainPathName, remainPath);
                paths.Add(created_path);
                // 残りの部分は別パスに。
            }

            if (truePath != null)
            {
                if (remainPath.Count > 0)
                {
                    // The branch ends with a jump to the remain path, so execution continues after
                    // the conditional once the branch finishes.
                    truePath.Add(create_step(remainPathName));
                }
                var created_path = create_path("@vpath_true" + counter, truePath);
                conditional.TruePath = new NameModel(created_path.Name, null);
                paths.Add(created_path);
            }
            
            if (falsePath != null)
            {
                if (remainPath.Count > 0)
                {
                    falsePath.Add(create_step(remainPathName));
                }
                var created_path = create_path("@vpath_false" + counter, falsePath);
                conditional.FalsePath = new NameModel(created_path.Name, null);
                paths.Add(created_path);
            }
            else
            {
                // With no else-branch, a false result goes straight to the remain path, unless a
                // FalsePath was already set or nothing follows the conditional.
                if (conditional.FalsePath == null && remainPath.Count != 0)
                {
                    conditional.FalsePath = new NameModel(remainPathName, null);
                }
            }

            // Order of results: composite-step splits first, then remain, true and false paths.
            return paths;
        }
    }

}
