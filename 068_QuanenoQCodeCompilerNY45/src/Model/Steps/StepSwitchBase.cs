/*
 * Models a switch step that picks one of its listed paths by an index value and lowers the choice
 * to NY45 assembly. The phases run in order: collectInformation flags the targeted foreground
 * paths on NY5_NC chips, validate checks each target and the path count, calcRefCount counts
 * references, and codegen emits the dispatch. Subclasses load the index through the renderLoad
 * hooks. codegen sets EndLabel before calling those hooks, so a subclass can jump past the switch.
 * Macro targets are expanded inline after the dispatch tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// Paths is positional: an entry's index in the list is the value that selects it, so a NoPath
    /// entry keeps its slot but emits no code.
    /// </summary>
    internal abstract class StepSwitchBase : Step, IStepSwitch
    {
        protected StepSwitchBase()
        {
            Paths = new List<StepSwitchPath>();
			Type = StepType.TYPE_SWITCH;
        }

        /// <summary>
        /// Chooses between one flat table and a two-level table split into high and low nibbles.
        /// </summary>
        protected abstract bool Over16Paths
        {
            get;
        }

        /// <summary>
        /// 16 entries for a flat table, or 256 (16 high nibbles by 16 low nibbles) for the
        /// two-level table; subclasses may replace this limit.
        /// </summary>
        protected virtual int MaxPathCount
        {
            get { return Over16Paths ? 256 : 16; }
        }

        public IList<StepSwitchPath> Paths
        {
            get; private set;
        }

        public override void collectInformation(IServiceProvider provider) {
            var optionService = provider.GetService<IOptionService>();
            var pathService = provider.GetService<IPathService>();

            // Usage is recorded only on NY5_NC, and only for targets found as foreground paths.
            // Each one is marked as used in interrupt when this foreground step sits in the path
            // named interrupt (case and surrounding spaces ignored); otherwise it is marked as
            // used normally.
            if (optionService.ChipFamily == ChipFamily.NY5_NC)
            {
                var paths = Paths.Where(t => !t.IsNoPath)
                    .Where((t) => pathService.ContainsFgPath(t.Name))
                    .Select((t) => pathService.GetFgPath(t.Name));
                foreach (var t in paths)
                {
                    if  (!IsBg && "interrupt".Equals(FgPath.Name.ToLower().Trim()))
                    {
                        t.UsedInInterrupt = true;
                    }
                    else
                    {
                        t.UsedNormally = true;
                    }
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var pathService = provider.GetService<IPathService>();
            var macroService = provider.GetService<IMacroService>();
            var labelService = provider.GetService<ILabelService>();
            // NoPath entries are skipped. Every other name must resolve as a foreground path,
            // background path, macro or label, or QCDE0471 is reported with the name.
            foreach (var path in Paths)
            {
                if (!path.IsNoPath)
                {
                    string ident = path.Name;
                    if (!( 
                        pathService.ContainsFgPath(ident) || 
                        pathService.ContainsBgPath(ident) ||
                        macroService.Contains(ident) ||
                        labelService.Contains(ident)   
                    )) 
                    {
                        ec.Add(path.Location, QCodeErrorId.QCDE0471, path.Name);
                    }

                    // A target named ir_rx, in any letter case, gets QCDE0450 even when it
                    // resolves.
                    if (string.Compare("ir_rx", path.Name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        ec.Add(path.Location, QCodeErrorId.QCDE0450, path.Name);
                    }
                }
            }

            if (Paths.Count == 0)
            {
                ec.Add(Location, QCodeErrorId.QCDE0470);
            }

            // Entries past the limit are reported as one error: with a limit of 16 and 18 entries,
            // indices 16 and 17 are picked, and their locations are merged from first to last.
            if (Paths.Count > MaxPathCount)
            {
                var offPaths = Paths.Select((o, i) => new KeyValuePair<int, StepSwitchPath>(i, o)).Where(o => o.Key + 1 > MaxPathCount);
                var firstLoc = offPaths.First().Value.Location;
                var lastLoc = offPaths.Last().Value.Location;
                var loc = TextLocationUtil.Merge(firstLoc, lastLoc);
                ec.Add(loc, QCodeErrorId.QCDE0472, MaxPathCount);
            }
        }

        /// <summary>
        /// Each non-NoPath entry adds one reference, so a name listed twice adds two.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider) {
            base.calcRefCount(provider);
            var pathService = provider.GetService<IPathService>();
            foreach (var path in Paths)
            {
                if (!path.IsNoPath)
                {
                    pathService.AddRefCount(path.Name, provider);
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            // When the list is empty or every entry is NoPath, nothing is emitted, not even the
            // end label.
            bool hasValidPath = false;
            foreach (var path in Paths.Where(t => !t.IsNoPath))
            {
                hasValidPath = true;
            }
            if (!hasValidPath)
            {
                return new NyasmCodeCollection();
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

        protected string EndLabel
        {
            get; private set;  
        } 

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

        /// <summary>
        /// Two-level dispatch splits the index into nibbles. For index 37, the high nibble 2 jumps
        /// to the group label for 2, and that group then matches the low nibble 5 against the
        /// loaded low byte.
        /// </summary>
        public virtual INyasmCode codegenOver16(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var macroService = provider.GetService<IMacroService>();
            var labelService = provider.GetService<ILabelService>(); 
            // This id is built into every group, end and macro label of this switch.
            int switchCount = StepIdCounter.GetId();
            string pathLabelBase = RenderFormat.FormatPathLabel("SWITCH" + switchCount + "_"); 
            if (IsBg) {
                pathLabelBase = RenderFormat.FormatBgPathLabel("SWITCH" + switchCount + "_"); 
            }
            EndLabel = pathLabelBase + "_END";

            // Keeps the distinct high nibbles that have at least one real path, in order of first
            // appearance; a group holding only NoPath entries gets no label.
            var highByteList = new List<int>();
            for (int i = 0; i < Paths.Count; i++) {
                if (!Paths[i].IsNoPath && ((highByteList.Contains(i >> 4 & 15)) == false)) {
                    highByteList.Add(i >> 4 & 15);
                }
            }

            var nyasmCodeCollection = new NyasmCodeCollection();
            nyasmCodeCollection.AddCode(renderLoadHighByteToAcc(provider));
            foreach (var item in highByteList) {
                nyasmCodeCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(item), CodegenHelper.AsExpression(pathLabelBase + item)));
            }
            // A high byte that matches no group goes straight to the end label.
            nyasmCodeCollection.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(EndLabel)), NyasmLineSeparator.Instance);

            foreach (var item in highByteList) {
                nyasmCodeCollection.AddCode(new NyasmLabel(pathLabelBase + item));
                // Each group loads the low byte through the subclass hook before its low-nibble
                // tests.
                nyasmCodeCollection.AddCode(renderLoadLowByteToAcc(provider));
                for (int i = 0; i < Paths.Count; i++) {
                    if (!Paths[i].IsNoPath && ((i >> 4 & 15) == item)) {
                        string ident = Paths[i].Name;
                        // Resolution order matters when a name exists in more than one table:
                        // foreground path first, then background path, macro and label. A name
                        // found in none is emitted unchanged.
                        if (pathService.ContainsFgPath(ident))
                        {
                            ident = RenderFormat.FormatPathLabel(ident);
                        }
                        else if (pathService.ContainsBgPath(ident))
                        {
                            ident = RenderFormat.FormatBgPathLabel(ident);
                        }
                        else if (macroService.Contains(ident))
                        {
                            // Macro targets point to a local label that carries the switch id and
                            // the index, so a macro listed twice gets two separate expansions.
                            // This label must match the one emitted below.
                            ident = "SWITCH" + switchCount + "_" + i + "_MACRO_" + ident; 
                        }
                        else if (labelService.Contains(ident))
                        {
                            ident = RenderFormat.LABEL_PREFIX + ident;
                        }
                        nyasmCodeCollection.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(i & 15), CodegenHelper.AsExpression(ident)));
                    }
                }
                nyasmCodeCollection.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(pathLabelBase + "_END")));
            }
            // Each macro target is expanded under its label. Before codegen, every step of the
            // macro is pointed at this step's background or foreground path, so these shared step
            // objects keep the path of the last switch that expanded them. Each expansion ends
            // with XJMPMAIN to @@MAIN instead of falling through to the end label.
            for (int i = 0; i < Paths.Count; i++) {
                if (macroService.Contains(Paths[i].Name)) {
                    nyasmCodeCollection.AddCode(new NyasmLabel("SWITCH" + switchCount + "_" + i + "_MACRO_" + Paths[i].Name));
                    foreach (var stepTemp in macroService.GetMacro(Paths[i].Name).StepsImpl) {
                        if (IsBg1 || IsBg2) {
                            stepTemp.BgPath = BgPath;
                            stepTemp.FgPath = null;
                        } else {
                            stepTemp.BgPath = null;
                            stepTemp.FgPath = FgPath;
                        }
                        nyasmCodeCollection.AddCode(stepTemp.codegen(provider));
                    }
                    nyasmCodeCollection.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")));
                }
            }
            nyasmCodeCollection.AddCode(new NyasmLabel(EndLabel));
            return nyasmCodeCollection;
        }

        /// <summary>
        /// Flat dispatch: the subclass loads the index into the accumulator, then one CAJE per real
        /// entry pairs the index with its target, and an unmatched value jumps to the end label.
        /// </summary>
        protected virtual INyasmCode codegenUnder16(IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();
            var macroService = provider.GetService<IMacroService>();
            var labelService = provider.GetService<ILabelService>();

            int switchCount = StepIdCounter.GetId();
            string pathLabel = RenderFormat.FormatPathLabel("SWITCH" + switchCount); 
            if (IsBg) {
                pathLabel = RenderFormat.FormatBgPathLabel("SWITCH" + switchCount); 
            }
            // EndLabel must be set before renderLoadToAcc runs, because the port-mask switch
            // builds it into its loading code.
            EndLabel = pathLabel + "_END";
            string macroLabel = RenderFormat.FormatPathLabel("SWITCH" + switchCount + "_MACRO"); 
            if (IsBg) {
                macroLabel = RenderFormat.FormatBgPathLabel("SWITCH" + switchCount + "_MACRO"); 
            }

            var ret = new NyasmCodeCollection();

            ret.AddCode(renderLoadToAcc(provider));

            for (var i = 0; i < Paths.Count; i++)
            {
                if (!Paths[i].IsNoPath)
                {
                    var ident = Paths[i].Name;
                    if (pathService.ContainsFgPath(ident))
                    {
                        ident = RenderFormat.FormatPathLabel(ident);
                    }
                    else if (pathService.ContainsBgPath(ident))
                    {
                        ident = RenderFormat.FormatBgPathLabel(ident);
                    }
                    else if (macroService.Contains(ident))
                    {
                        // Must stay identical to the expansion label below; the index keeps
                        // repeated macros apart.
                        ident = macroLabel + i + "_" + ident;
                    }
                    else if (labelService.Contains(ident))
                    {
                        ident = RenderFormat.LABEL_PREFIX + ident;
                    }
                    ret.AddCode(new NyasmCommand(AsmCommandNY45.CAJE, CodegenHelper.AsExpression(i), CodegenHelper.AsExpression(ident)));
                }
            }
            ret.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression(EndLabel)));

            for (int i = 0; i < Paths.Count; i++)
            {
                if (macroService.Contains(Paths[i].Name))
                {
                    ret.AddCode(new NyasmLabel(macroLabel + i + "_" + Paths[i].Name));
                    foreach (var stepTemp in macroService.GetMacro(Paths[i].Name).StepsImpl)
                    {
                        if (IsBg1 || IsBg2)
                        {
                            stepTemp.BgPath = BgPath;
                            stepTemp.FgPath = null;
                        }
                        else
                        {
                            stepTemp.BgPath = null;
                            stepTemp.FgPath = FgPath;
                        }
                        ret.AddCode(stepTemp.codegen(provider));
                    }
                    ret.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@MAIN")));
                }
            }
            ret.AddCode(new NyasmLabel(EndLabel));
            return ret;
        }
    }
}
