/*
 * Base for switch steps that jump to one of several targets chosen by a selector value. The
 * position of each entry in Paths is the value that selects it. validate checks that each named
 * target is a foreground path, background path, macro or label, and that the entry count fits
 * MaxPaths. calcRefCount counts references to the targets, and codegen emits a jump table.
 * Subclasses supply the selector through the renderLoad hooks and choose a single flat table or a
 * two-level table split on the high and low nibble of the index. Macro targets get their bodies
 * emitted inline after the table, each ending with a jump to @@MAIN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// 从{数值}开始 ... [CASE {数值} ]
    /// </summary>
    internal abstract class StepSwitchBase : Step, IStepSwitch
    {
        public StepSwitchBase()
        {
            Type = StepType.SWITCH;
        }

        /// <summary>
        /// When true, codegen splits each entry index into high and low nibbles and builds a
        /// two-level table; when false it emits one flat table indexed directly.
        /// </summary>
        protected abstract bool Over16Paths { get; }

        /// <summary>
        /// The index in this list is the selector value for that target; entries flagged IsNoPath
        /// hold a slot without producing a jump.
        /// </summary>
        private List<StepSwitchPath> paths = new List<StepSwitchPath>();
        public IList<StepSwitchPath> Paths { get { return paths; } }

        /// <summary>
        /// Upper limit on Paths.Count checked by validate; all entries past it are reported
        /// together as one E0472.
        /// </summary>
        protected abstract int MaxPaths { get; }

        public override void collectInformation(IServiceProvider provider)
        {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            IPathService pathService = provider.GetService<IPathService>();
            IMacroService macroService = provider.GetService<IMacroService>();
            ILabelService labelService = provider.GetService<ILabelService>();

            // Entries flagged IsNoPath are skipped, so placeholder slots never raise E0471 or
            // E0450.
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].IsNoPath)
                {
                    continue;
                }
                var name = paths[i].Name;
                // A name is accepted if any one of the four services knows it; codegen resolves
                // names into labels in this same order.
                if (!pathService.ContainsFgPath(name) &&
                    !pathService.ContainsBgPath(name) &&
                    !macroService.Contains(name) &&
                    !labelService.Contains(name))
                {
                    ec.Add(paths[i].Location, QCodeErrorId.E0471, paths[i].Name);
                }

                if (pathService.ContainsFgPath(name))
                {
                    // A name found through ContainsFgPath must also be a foreground path: an
                    // ordinary path or PowerOn, the entry path.
                    var type = pathService.GetFgPath(name).Type;
                    // Any foreground path type other than UNKNOWN or Power is reported as E0450 at
                    // the switch step's own location, not at the entry.
                    if (type != PathType.UNKNOWN && type != PathType.Power)
                    {
                        ec.Add(Location, QCodeErrorId.E0450);
                    }
                }
            }

            // An empty list is E0470; a list made only of IsNoPath entries passes this check, but
            // codegen then emits nothing for it.
            if (paths.Count == 0)
            {
                ec.Add(Location, QCodeErrorId.E0470);
            }

            if (Paths.Count > MaxPaths)
            {
                // Pairs each entry with its index and keeps those whose 1-based position exceeds
                // MaxPaths. With MaxPaths 4 and six entries, indexes 4 and 5 remain, and the error
                // location spans from the first of them to the last.
                var errorPath = Paths
                    .Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o))
                    .Where(o => o.Key + 1 > MaxPaths);
                var errorLoc = TextLocationUtil.Merge(errorPath.First().Value.Location, errorPath.Last().Value.Location);

                ec.Add(errorLoc, QCodeErrorId.E0472, MaxPaths);
            }
        }

        public override void calcRefCount(IServiceProvider provider)
        {
            // Each non-placeholder target name is passed to the path service once per occurrence,
            // whatever kind of target it resolves to.
            base.calcRefCount(provider);

            IPathService pathService = provider.GetService<IPathService>();
            for (int i = 0; i < paths.Count; i++)
            {
                if (paths[i].IsNoPath)
                {
                    continue;
                }
                pathService.AddRefCount(paths[i].Name, provider);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            {
                // Scans for at least one real target. If there are no entries, or every entry is
                // IsNoPath, an empty collection is returned, so no selector load or labels are
                // emitted.
                bool pathExists = false;
                foreach (var path in paths)
                {
                    if (path.IsNoPath)
                    {
                        continue;
                    }
                    pathExists = true;
                }
                if (pathExists == false)
                {
                    return new NyasmCodeCollection();
                }
            }

            if (Over16Paths)
            {
                return codegenOver16(provider);
            }
            else
            {
                return codegenUnder16(provider);
            }
        }

        /// <summary>
        /// Hooks for subclasses: renderLoadToAcc feeds the flat table, and the low- and high-byte
        /// variants feed the two-level table; the defaults emit nothing.
        /// </summary>
        protected virtual INyasmCode renderLoadToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection();
        }

        protected virtual INyasmCode renderLoadLowByteToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection();
        }

        protected virtual INyasmCode renderLoadHighByteToAcc(IServiceProvider provider)
        {
            return new NyasmCodeCollection();
        }

        protected virtual INyasmCode codegenOver16(IServiceProvider provider)
        {
            NyasmCodeCollection nyasm = new NyasmCodeCollection();

            // The id from StepIdCounter goes into every label this method emits: the group labels,
            // the end label and the macro labels. Background steps use the background label format
            // for the prefix.
            int stepId = StepIdCounter.GetId();
            string pathPrefix = RenderFormat.FormatPathLabel("SWITCH" + stepId + "_");
            if (IsBg1 || IsBg2)
            {
                pathPrefix = RenderFormat.FormatBgPathLabel("SWITCH" + stepId + "_");
            }

            // Collects, in first-seen order, the distinct high nibbles of indexes that have a
            // target; for example, index 0x23 (35) belongs to group 2.
            List<int> foundPattern = new List<int>();
            for (int i = 0; i < Paths.Count; i++)
            {
                if (Paths[i].IsNoPath)
                {
                    continue;
                }
                if (!foundPattern.Contains((i >> 4) & 0xf))
                {
                    foundPattern.Add((i >> 4) & 0xf);
                }
            }

            // DCL / DCM
            {
                // First level: load the high part of the selector, then emit one CAJE per group
                // value to that group's label. The XJMP to _END follows for a value that matches
                // no group.
                nyasm.AddCode(renderLoadHighByteToAcc(provider));
                foreach (var pattern in foundPattern)
                {
                    nyasm.AddCode(new NyasmCommand(AsmCommand.CAJE,
                        CodegenHelper.AsExpression(pattern),
                        CodegenHelper.AsExpression($"{pathPrefix}{pattern}")));
                }
                nyasm.AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(pathPrefix + "_END")));
            }
            nyasm.AddCode(NyasmLineSeparator.Instance);

            // Tables
            foreach (var pattern in foundPattern)
            {
                // Second level: each group label loads the low part and emits a CAJE with the low
                // nibble of each index in the group, so index 35 is matched with 3 under group 2.
                // An XJMP to _END follows for an unmatched value.
                nyasm.AddCode(new NyasmLabel(pathPrefix + pattern));
                nyasm.AddCode(renderLoadLowByteToAcc(provider));


                for (int i = 0; i < Paths.Count; i++)
                {
                    if (Paths[i].IsNoPath)
                    {
                        continue;
                    }
                    if (((i >> 4) & 0xf) != pattern)
                    {
                        continue;
                    }
                    var name = Paths[i].Name;
                    {
                        IPathService pathService = provider.GetService<IPathService>();
                        IMacroService macroService = provider.GetService<IMacroService>();
                        ILabelService labelService = provider.GetService<ILabelService>();

                        // A macro target gets a label unique to this step and index; the macro
                        // body for that label is emitted after the tables.
                        if (pathService.ContainsFgPath(name))
                        {
                            name = RenderFormat.FormatPathLabel(name);
                        }
                        else if (pathService.ContainsBgPath(name))
                        {
                            name = RenderFormat.FormatBgPathLabel(name);
                        }
                        else if (macroService.Contains(name))
                        {
                            name = $"SWITCH{stepId}_{i}_MACRO_" + name;
                        }
                        else if (labelService.Contains(name))
                        {
                            name = RenderFormat.LABEL_PREFIX + name;
                        }
                    }

                    nyasm.AddCode(new NyasmCommand(AsmCommand.CAJE,
                        CodegenHelper.AsExpression(i & 0xf),
                        CodegenHelper.AsExpression(name)));
                }

                nyasm.AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(pathPrefix + "_END")));
            }

            // 处理宏
            for (int i = 0; i < Paths.Count; i++)
            {
                // Macro bodies come after all tables. Each macro step is rebound to this step's
                // background or foreground path before its codegen, and the body ends with
                // XJMPMAIN to @@MAIN.
                IMacroService macroService = provider.GetService<IMacroService>();
                if (macroService.Contains(Paths[i].Name.ToLower()))
                {
                    // This label has to match the one built in the table loop for the same index
                    // and name, or the CAJE target has no definition.
                    nyasm.AddCode(new NyasmLabel($"SWITCH{stepId}_{i}_MACRO_{Paths[i].Name}"));
                    foreach (var step in macroService.GetMacro(Paths[i].Name).StepsImpl)
                    {
                        if (IsBg1 || IsBg2)
                        {
                            step.BgPath = this.BgPath;
                            step.FgPath = null;
                            nyasm.AddCode(step.codegen(provider));
                        }
                        else
                        {
                            step.BgPath = null;
                            step.FgPath = this.FgPath;
                            nyasm.AddCode(step.codegen(provider));
                        }
                    }
                    nyasm.AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")));
                }
            }

            // Closes the step; every table miss jumps here.
            nyasm.AddCode(new NyasmLabel(pathPrefix + "_END"));

            return nyasm;
        }

        protected virtual INyasmCode codegenUnder16(IServiceProvider provider)
        {
            var nyasm = new NyasmCodeCollection();

            int stepId = StepIdCounter.GetId();
            // macroPrefix plus index and name gives each macro target its own label, so the same
            // macro used at two indexes yields two separate bodies.
            string pathPrefix = RenderFormat.FormatPathLabel("SWITCH" + stepId);
            string macroPrefix = RenderFormat.FormatPathLabel("SWITCH" + stepId + "_MACRO");
            if (IsBg1 || IsBg2)
            {
                pathPrefix = RenderFormat.FormatBgPathLabel("SWITCH" + stepId);
                macroPrefix = RenderFormat.FormatBgPathLabel("SWITCH" + stepId + "_MACRO");
            }

            // Flat table: one CAJE per real entry, with its index as the value and the resolved
            // name as the target.
            nyasm.AddCode(renderLoadToAcc(provider));


            // Set only when some target is a macro; without macros nothing is emitted between the
            // table and _END, so an unmatched value already falls through to it.
            bool jmpCode = false;
            foreach (var path in Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o)))
            {
                if (path.Value.IsNoPath)
                {
                    continue;
                }
                var name = path.Value.Name;
                {
                    IPathService pathService = provider.GetService<IPathService>();
                    IMacroService macroService = provider.GetService<IMacroService>();
                    ILabelService labelService = provider.GetService<ILabelService>();

                    if (pathService.ContainsFgPath(name))
                    {
                        name = RenderFormat.FormatPathLabel(name);
                    }
                    else if (pathService.ContainsBgPath(name))
                    {
                        name = RenderFormat.FormatBgPathLabel(name);
                    }
                    else if (macroService.Contains(name))
                    {
                        name = macroPrefix + path.Key + "_" + name;
                        jmpCode = true;
                    }
                    else if (labelService.Contains(name))
                    {
                        name = RenderFormat.LABEL_PREFIX + name;
                    }
                }
                nyasm.AddCode(new NyasmCommand(AsmCommand.CAJE,
                    CodegenHelper.AsExpression(path.Key), CodegenHelper.AsExpression(name)));
            }
            // With macros present, this XJMP keeps an unmatched value from running into the first
            // macro body.
            if (jmpCode)
            {
                nyasm.AddCode(new NyasmCommand(AsmCommand.XJMP, CodegenHelper.AsExpression(pathPrefix + "_END")));
            }

            // 处理宏
            foreach (var path in Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o)))
            {
                // Each entry whose Name the macro service knows gets its label and an inline copy
                // of the macro's steps, ending with XJMPMAIN to @@MAIN.
                var name = path.Value.Name;
                IMacroService macroService = provider.GetService<IMacroService>();
                if (macroService.Contains(name))
                {
                    nyasm.AddCode(new NyasmLabel(macroPrefix + path.Key + "_" + path.Value.Name));
                    foreach (var step in macroService.GetMacro(name).StepsImpl)
                    {
                        if (IsBg1 || IsBg2)
                        {
                            step.BgPath = this.BgPath;
                            step.FgPath = null;
                            nyasm.AddCode(step.codegen(provider));
                        }
                        else
                        {
                            step.BgPath = null;
                            step.FgPath = this.FgPath;
                            nyasm.AddCode(step.codegen(provider));
                        }
                    }
                    nyasm.AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")));
                }
            }

            nyasm.AddCode(new NyasmLabel(pathPrefix + "_END"));

            return nyasm;
        }
    }
}
