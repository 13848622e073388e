/*
 * Shared base for switch steps: it holds an ordered list of target paths. Validation checks that
 * each named path exists as a foreground path, a background path or a label, and that it is not a
 * non-public foreground path. It also requires at least one path and no more than MaxPathCount of
 * them. Reference counting then adds one reference for each named path. Subclasses supply the
 * operand and code generation, and may replace the path limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    abstract class StepSwitchBase : Step, IStepSwitch
    {
        public StepSwitchBase()
        {
            Type = StepType.SWITCH;
        }

        /// <summary>
        /// Order matters here: the limit check below counts positions in this list. Entries marked
        /// IsNoPath skip the existence and reference-count checks.
        /// </summary>
        public IList<StepSwitchPath> Paths { get; } = new List<StepSwitchPath>();

        /// <summary>
        /// Maximum path count
        /// </summary>
        protected abstract bool Over16Paths { get; }

        /// <summary>
        /// With Over16Paths the limit is 256, otherwise 16; a subclass may override this to derive
        /// the limit from its own settings.
        /// </summary>
        protected virtual int MaxPathCount
        {
            get
            {
                return Over16Paths ? 256 : 16;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var ps = provider.GetService<IPathService>();
            var ls = provider.GetService<ILabelService>();
            for (var i = 0; i < Paths.Count; i++)
            {
                // IsNoPath entries keep their position in the list but name no target, so nothing
                // is looked up for them.
                if (!Paths[i].IsNoPath)
                {
                    var path = Paths[i].Name;
                    // Path should exists
                    if (!ps.ContainsFgPath(path) && !ps.ContainsBgPath(path) && !ls.Contains(path))
                    {
                        ec.Add(Paths[i].Location, QCodeErrorId.REFER_NON_EXISTING_PATH, Paths[i].Name);
                    }

                    // Switch step should not in foreground paths.
                    if (ps.ContainsFgPath(path))
                    {
                        // A foreground path that exists but is not PUBLIC is rejected, and the
                        // error points at the step's own location rather than at the path item.
                        if (ps.GetFgPath(path).Type != PathType.PUBLIC)
                        {
                            ec.Add(Location, QCodeErrorId.INVALID_USE_OF_PR_STEP);
                        }
                    }
                }
            }

            if (Paths.Count == 0)
            {
                ec.Add(Location, QCodeErrorId.SWITCH_STEP_BLANK_CASE_VALUE);
            }

            // Positions whose one-based number exceeds the limit are gathered, and one error spans
            // from the first to the last of them. For example, with a limit of 16 and 18 paths,
            // the items at indexes 16 and 17 are merged into one location.
            if (Paths.Count > MaxPathCount)
            {
                var unavailPathStep = Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o)).Where(o => o.Key + 1 > MaxPathCount);
                
                var loc = TextLocationUtil.Merge(unavailPathStep.First().Value.Location, unavailPathStep.Last().Value.Location);
                ec.Add(loc, QCodeErrorId.TOO_MANY_PATH_ITEMS, MaxPathCount);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // Base counting runs first, then each named path gains one reference, so a path listed
            // twice is counted twice.
            base.calcRefCount(provider);
            var ps = provider.GetService<IPathService>();
            // increase the refcount of reference paths
            for (var i = 0; i < Paths.Count; i++)
            {
                if (!Paths[i].IsNoPath)
                {
                    ps.AddRefCount(Paths[i].Name, provider);
                }
            }
        }
    }
}
