/*
 * Shared base for switch steps that jump to one of several named targets. collectInformation marks
 * the program as using switches. validate checks each named target against the path and label
 * services, rejects an empty or oversized path list, and reports problems to the error collector
 * instead of throwing. calcRefCount credits each referenced path or macro. The path limit comes
 * from MaxPathCount, which by default reads the subclass's Over16Paths, and subclasses must
 * override codegen because the base version throws.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    abstract class StepSwitchBase : Step, IStepSwitch
    {
        /// <summary>
        /// Ordered switch targets. The subclasses shown emit their jump table in this order, so a
        /// target's position here is its index in the table.
        /// </summary>
        public IList<StepSwitchPath> Paths { get; } = new List<StepSwitchPath>();

        protected abstract bool Over16Paths { get; }

        public StepSwitchBase()
        {
            this.Type = StepType.SWITCH;
        }

        /// <summary>
        /// The default limit is 256 when Over16Paths is true and 16 otherwise; a subclass may
        /// replace the rule entirely.
        /// </summary>
        protected virtual int MaxPathCount
        {
            get
            {
                if (Over16Paths) return 256;
                return 16;
            }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();

            configService.Set(ConfigId.SWITCH);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect errCol = provider.GetService<IErrorCollect>();
            IPathService pathService = provider.GetService<IPathService>();
            IMacroService macroService = provider.GetService<IMacroService>();
            ILabelService labelService = provider.GetService<ILabelService>();


            foreach (StepSwitchPath currPath in Paths)
            {
                // Entries flagged IsNoPath are skipped here but still count toward Paths.Count.
                if (!currPath.IsNoPath)
                {
                    string pathName = currPath.Name;

                    // A name passes if it is a FG, BG1 or BG2 path or a label. PathNotFound is
                    // reported, at the path entry's own location, only when all four lookups fail.
                    if (!pathService.Exists(pathName, ThreadType.FG) && !pathService.Exists(pathName, ThreadType.BG1) && !pathService.Exists(pathName, ThreadType.BG2) && !labelService.Exists(pathName))
                    {
                        errCol.Add(currPath.Location, QCodeErrorId.PathNotFound, currPath.Name);
                    }

                    // A FG target must be a POINTER path. This error is placed on the whole step
                    // rather than on the path entry.
                    if (pathService.Exists(pathName, ThreadType.FG) && ((QCodePath)pathService.Get(pathName, ThreadType.FG)).Type != PathType.POINTER)
                    {
                        errCol.Add(Location, QCodeErrorId.OnlyPointerFgInSwitch);
                    }
                }
            }

            if (Paths.Count == 0)
            {
                errCol.Add(Location, QCodeErrorId.SwitchPathNotFound);
            }

            if (Paths.Count > MaxPathCount)
            {
                // Pairs each path with its zero-based index and keeps those at index MaxPathCount
                // and beyond. With a limit of 16 and 18 paths, indices 16 and 17 remain.
                IEnumerable<KeyValuePair<int, StepSwitchPath>> extendPath = Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o)).Where(o => o.Key + 1 > MaxPathCount);
                // The reported span runs from the first excess path to the last, so it covers only
                // the overflow.
                ITextLocation location = TextLocationUtil.Merge(extendPath.First().Value.Location, extendPath.Last().Value.Location);

                errCol.Add(location, QCodeErrorId.PathCountOverLimit, MaxPathCount);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);

            IPathService pathService = provider.GetService<IPathService>();
            IMacroService macroService = provider.GetService<IMacroService>();

            foreach (StepSwitchPath currPath in Paths)
            {
                if (!currPath.IsNoPath)
                {
                    // Lookups go FG, BG1, BG2, then macro, and only the first hit has its
                    // reference count raised. A name found in several places is therefore credited
                    // once.
                    if (pathService.Exists(currPath.Name, ThreadType.FG))
                    {
                        ((QCodePath)pathService.Get(currPath.Name, ThreadType.FG)).AddRefCount(provider);
                    }
                    else if (pathService.Exists(currPath.Name, ThreadType.BG1))
                    {
                        ((QCodeBgPath1)pathService.Get(currPath.Name, ThreadType.BG1)).AddRefCount(provider);
                    }
                    else if (pathService.Exists(currPath.Name, ThreadType.BG2))
                    {
                        ((QCodeBgPath2)pathService.Get(currPath.Name, ThreadType.BG2)).AddRefCount(provider);
                    }
                    else if (macroService.Exists(currPath.Name))
                    {
                        macroService.Get(currPath.Name).AddRefCount(provider);
                    }
                }
            }
        }


        public override INyasmCode codegen(IServiceProvider provider)
        {
            // Each concrete switch supplies its own codegen; reaching this version throws.
            throw new ArgumentException("should not reach here");
        }

    }
}
