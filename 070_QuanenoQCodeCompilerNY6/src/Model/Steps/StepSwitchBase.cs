/*
 * Shared base for switch steps. It holds the ordered list of target paths, checks that each named
 * target exists and that the list stays within a limit, and adds a reference count to each target
 * it resolves. The limit comes from MaxPathCount, which by default reads Over16Paths to pick 256
 * or 16, and subclasses may override it. validate and calcRefCount only read Paths, so the list
 * must be filled before they run. codegen here throws, so each concrete switch must supply its
 * own.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    internal abstract class StepSwitchBase : Step, IStepSwitch
    {
        /// <summary>
        /// Subclasses say whether the wider path limit applies; only the default MaxPathCount reads
        /// this.
        /// </summary>
        protected abstract bool Over16Paths { get; }

        public StepSwitchBase()
        {
            this.Type = StepType.SWITCH;
        }

        protected virtual int MaxPathCount
        {
            get
            {
                if (Over16Paths)
                {
                    return 256;
                }
                return 16;
            }
        }

        /// <summary>
        /// A path's list index is its position in the switch, which the count limit and the
        /// generated tables rely on.
        /// </summary>
        public IList<StepSwitchPath> Paths { get; } = new List<StepSwitchPath>();

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            IMacroService macroService = provider.GetService<IMacroService>();
            ILabelService labelService = provider.GetService<ILabelService>();

            for (int i = 0; i < Paths.Count; i++)
            {
                if (!Paths[i].IsNoPath)
                {
                    var pathName = Paths[i].Name;

                    // A named target is accepted if it is a path of any of the three thread types
                    // or a label; otherwise the error points at that path's own location.
                    if (!pathService.Exists(pathName, ThreadType.FG) &&
                        !pathService.Exists(pathName, ThreadType.BG1) &&
                        !pathService.Exists(pathName, ThreadType.BG2) &&
                        !labelService.Exists(pathName))
                    {
                        ec.Add(Paths[i].Location, QCodeErrorId.COMPILER_VALIDATE_PATH_NOT_FOUND, Paths[i].Name);
                    }

                    // When the name is a foreground path it must be of MAIN type, and this error
                    // points at the whole step, not at the path.
                    if (pathService.Exists(pathName, ThreadType.FG))
                    {
                        if (((QCodePath)pathService.Get(pathName, ThreadType.FG)).Type != PathType.MAIN)
                        {
                            //fg path must be able to call fg
                            ec.Add(Location, QCodeErrorId.NY6_VALIDATE_SWITCH_FG_MUST_BE_CALLABLE_FROM_FG);
                        }
                    }
                }
            }
            if (Paths.Count == 0)
            {
                ec.Add(Location, QCodeErrorId.NY6_VALIDATE_SWITCH_STEP_SHOULD_HAVE_AT_LEAST_ONE_PATH);
            }

            //over 16 path
            if (Paths.Count > MaxPathCount)
            {
                // Pairs each path with its index and keeps the ones past the limit; e.g. with a
                // limit of 16 and 18 paths, indices 16 and 17 remain, so the error spans from the
                // 17th path's location to the 18th's.
                var location = Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o))
                    .Where(o => o.Key + 1 > MaxPathCount);
                var loc = TextLocationUtil.Merge(location.First().Value.Location, location.Last().Value.Location);

                ec.Add(loc, QCodeErrorId.NY6_VALIDATE_SWITCH_CASE_OVER_MAX_COUNT, MaxPathCount);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            IPathService pathService = provider.GetService<IPathService>();
            IMacroService macroService = provider.GetService<IMacroService>();

            for (int i = 0; i < Paths.Count; i++)
            {
                if (!Paths[i].IsNoPath)
                {
                    // Lookup order is FG, BG1, BG2, then macros; the first match gets the
                    // reference, and a name found in none of them adds nothing.
                    if (pathService.Exists(Paths[i].Name, ThreadType.FG))
                    {
                        ((QCodePath)pathService.Get(Paths[i].Name, ThreadType.FG)).AddRefCount(provider);
                    }
                    else if (pathService.Exists(Paths[i].Name, ThreadType.BG1))
                    {
                        ((QCodeBgPath1)pathService.Get(Paths[i].Name, ThreadType.BG1)).AddRefCount(provider);
                    }
                    else if (pathService.Exists(Paths[i].Name, ThreadType.BG2))
                    {
                        ((QCodeBgPath2)pathService.Get(Paths[i].Name, ThreadType.BG2)).AddRefCount(provider);
                    }
                    else if (macroService.Exists(Paths[i].Name))
                    {
                        macroService.Get(Paths[i].Name).AddRefCount(provider);
                    }
                }
            }
        }


        /// <summary>
        /// Concrete switch steps must override this; reaching the base version raises an exception.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            throw new ArgumentException("should not reach here");
        }
    }
}
