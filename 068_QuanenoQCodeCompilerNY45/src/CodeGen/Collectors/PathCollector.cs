/*
 * Turns the program's paths into NY45 assembly routines plus one pair of save/restore macros.
 * Collect drives the work: it appends a header, then one routine per normal path, then the
 * foreground handlers found among a fixed set of names, then the interrupt handler, then the
 * serial receive handler when the serial mode is SC2, and finally the macro pair. Each collect
 * method builds a code collection that starts with a label, emits each step's code, and ends with
 * a jump to a return label and a separator. The interrupt routine invokes the two macros by name,
 * which ties the two outputs together.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Results are read through Routines and Macros, which stay empty until Collect runs. Collect
    /// only appends, so a second call adds every routine and the macro pair again.
    /// </summary>
    class PathCollector : INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider
    {
        /// <summary>
        /// Routine collections in emission order; the Routines property returns this list itself,
        /// not a copy.
        /// </summary>
        List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
        public IEnumerable<INyasmCodeCollection> Routines { get { return routines; } }

        /// <summary>
        /// Holds the single macro collection that Collect appends last.
        /// </summary>
        List<INyasmCodeCollection> macros = new List<INyasmCodeCollection>();
        public IEnumerable<INyasmCodeCollection> Macros { get { return macros; } }

        /// <summary>
        /// The header block is added first so that it comes before every path routine in Routines.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            routines.Add(
                new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Paths"))
                .AddCode(NyasmEndBlockComment.Instance)
                );
            var paths = provider.GetService<IPathService>();
            foreach (var p in paths.Paths)
            {
                // Only normal paths are emitted here, each as its own routine and in the
                // order the path service lists them.
                if (p.Type == PathType.NORMAL)
                {
                    // Each normal path is wrapped in its own collection that holds the routine
                    // built by collectSinglePath.
                    this.routines.Add(new NyasmCodeCollection()
                        .AddCode(collectSinglePath(p, provider))
                    );
                }
            };
            // Maps foreground path names to the label each handler jumps to when it finishes; 4ms
            // and Wakeup both return to @@main instead of a dedicated return label. The filter
            // below skips names the path service lacks, so a program without a Sleep path gets no
            // Sleep routine.
            Dictionary<string, string> s = new Dictionary<string, string>();
            s["Main"] = "@@PATH_MAIN_RET";
            s["4ms"] = "@@main";
            s["2ms"] = "@@PATH_2MS_RET";
            s["1ms"] = "@@PATH_1MS_RET";
            s["256us"] = "@@PATH_256US_RET";
            s["512us"] = "@@PATH_512US_RET";
            s["Wakeup"] = "@@main";
            s["Sleep"] = "@@PATH_SLEEP_RET";
            // The loop walks the dictionary, so handler order follows the dictionary's enumeration
            // and not the path service.
            foreach (var kv in s.Where(o => paths.ContainsFgPath(o.Key)))
            {
                var path = paths.GetFgPath(kv.Key);
                this.routines.Add(collectSpecial(path, kv.Value, provider));
            }
            // The interrupt path is built separately because it needs the var-op temp backup and
            // its own return jump.
            if (paths.ContainsFgPath("Interrupt"))
            {
                this.routines.Add(collectInterrupt(paths.GetFgPath("Interrupt"), provider));
            }
            var options = provider.GetService<IOptionService>();
            // SC_RX is emitted only when both conditions hold; in any other serial mode an SC_RX
            // path is ignored.
            if (options.SerialControlMode == SerialControlMode.SC2 && paths.ContainsFgPath("SC_RX"))
            {
                this.routines.Add(collectScRx(paths.GetFgPath("SC_RX"), provider));
            }
            // The macro pair is always added, even when no temp needs saving; in that case both
            // macros have empty bodies.
            this.macros.Add(collectVarTempBackupMacro(provider));
        }

        /// <summary>
        /// Builds the backup and restore macros for the var-op temps. A temp half is saved only
        /// when it is flagged both as used and as used in interrupt. For each of the three temp
        /// pairs, a page select is emitted once, before its halves, and only if at least one half
        /// qualifies. For example, if only Temp2H qualifies, the backup is MPG to the temp 2 page,
        /// then Temp2H copied to its backup slot. Restore keeps the same order with source and
        /// target swapped.
        /// </summary>
        private INyasmCodeCollection collectVarTempBackupMacro(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            var backup = new NyasmCodeCollection();
            var restore = new NyasmCodeCollection();
            backup.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpBackupMacroName));
            restore.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpRestoreMacroName));
            // The page select is guarded by the OR of both half conditions, so a pair with nothing
            // to save adds no page switch.
            if ((config.UseVarOpTemp1L && config.UseVarOpTemp1LInterrupt)
                || (config.UseVarOpTemp1H && config.UseVarOpTemp1HInterrupt))
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP1_PAGE.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP1_PAGE.AsExpression()));
            }
            if (config.UseVarOpTemp1L && config.UseVarOpTemp1LInterrupt)
            {
                // Backup reads the live temp and writes it to its backup slot; restore reads the
                // backup slot and writes it back to the temp.
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP1L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP1L_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP1L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP1L.AsExpression()));
            }
            if (config.UseVarOpTemp1H && config.UseVarOpTemp1HInterrupt)
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP1H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP1H_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP1H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP1H.AsExpression()));
            }
            if ((config.UseVarOpTemp2L && config.UseVarOpTemp2LInterrupt)
                || (config.UseVarOpTemp2H && config.UseVarOpTemp2HInterrupt))
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP2_PAGE.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP2_PAGE.AsExpression()));
            }
            if (config.UseVarOpTemp2L && config.UseVarOpTemp2LInterrupt)
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP2L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP2L_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP2L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP2L.AsExpression()));
            }
            if (config.UseVarOpTemp2H && config.UseVarOpTemp2HInterrupt)
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP2H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP2H_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP2H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP2H.AsExpression()));
            }
            if ((config.UseVarOpTemp3L && config.UseVarOpTemp3LInterrupt)
                || (config.UseVarOpTemp3H && config.UseVarOpTemp3HInterrupt))
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP3_PAGE.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MPG, RegisterPage.VAROP_TEMP3_PAGE.AsExpression()));
            }
            if (config.UseVarOpTemp3L && config.UseVarOpTemp3LInterrupt)
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP3L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP3L_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP3L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP3L.AsExpression()));
            }
            if (config.UseVarOpTemp3H && config.UseVarOpTemp3HInterrupt)
            {
                backup.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP3H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP3H_BACKUP.AsExpression()));
                restore.AddCode(new NyasmCommand(AsmCommandNY45.MVMA, RegisterName.VAROP_TEMP3H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommandNY45.MVAM, RegisterName.VAROP_TEMP3H.AsExpression()));
            }
            backup.AddCode(NyasmEndMacro.Instance);
            restore.AddCode(NyasmEndMacro.Instance);
            // The result is one collection holding a comment line, the backup macro, a separator,
            // the restore macro and a separator.
            return new NyasmCodeCollection()
                .AddCode(new NyasmComment("Varop temp variable back and restore"))
                .AddCode(backup)
                .AddCode(NyasmLineSeparator.Instance)
                .AddCode(restore)
                .AddCode(NyasmLineSeparator.Instance)
                ;
        }
        private INyasmCodeCollection collectSinglePath(QCodePath path, IServiceProvider provider)
        {
            var r = new NyasmCodeCollection();
            r.AddCode(new NyasmLabel(RenderFormat.FormatPathLabel(path.Name)));
            foreach (var step in path.StepsImpl)
            {
                r.AddCode(step.codegen(provider));
            }
            var last = path.StepsImpl.LastOrDefault();
            // LastOrDefault yields null for an empty path; the null test comes first, so the type
            // checks never see null.
            if (last == null || ((last.Type != StepType.TYPE_PATH
                && !(last is StepSystemFunctionEnd)
                && !(last is StepSystemFunctionIntRet))))
            {
                r.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression("@@main")));
            }
            r.AddCode(NyasmLineSeparator.Instance);
            return r;
        }

        /// <summary>
        /// Emits a foreground handler that always finishes by jumping to returnAddress. An empty
        /// path produces an empty collection with no label at all. A final StepSystemFunctionEnd is
        /// dropped and replaced by that jump; an end step anywhere else in the path is emitted
        /// normally.
        /// </summary>
        private INyasmCodeCollection collectSpecial(QCodePath path, string returnAddress, IServiceProvider provider)
        {
            var r = new NyasmCodeCollection();
            if (path.StepsImpl.Count == 0) return r;
            r.AddCode(new NyasmLabel(RenderFormat.FormatPathLabel(path.Name)));
            for (var i = 0; i < path.StepsImpl.Count; ++i)
            {
                if (i == path.StepsImpl.Count - 1 && path.StepsImpl[i] is StepSystemFunctionEnd)
                {
                    continue;
                }
                r.AddCode(path.StepsImpl[i].codegen(provider));
            }
            r.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, CodegenHelper.AsExpression(returnAddress)));
            r.AddCode(NyasmLineSeparator.Instance);
            return r;
        }

        /// <summary>
        /// Emits the interrupt handler. If the path has any var-op step, the backup macro is called
        /// right after the label and the restore macro right after the last var-op step. The saved
        /// temps therefore cover all var-op code in the path.
        /// </summary>
        private INyasmCodeCollection collectInterrupt(QCodePath path, IServiceProvider provider)
        {
            var asms = provider.GetService<IAsmService>();
            var r = new NyasmCodeCollection();
            // LastOrDefault returns null when the path has no var-op step, and that turns off both
            // macro calls.
            var vop = path.StepsImpl.OfType<AbstractStepVarOp>().LastOrDefault();
            r.AddCode(new NyasmLabel(RenderFormat.FormatPathLabel(path.Name)));
            if (vop != null)
            {
                r.AddCode(new NyasmCommand(CodegenCommand.VarOpBackupMacroName));
            }
            for (var i = 0; i < path.StepsImpl.Count; ++i)
            {
                if (i == path.StepsImpl.Count - 1 && path.StepsImpl[i] is StepSystemFunctionEnd)
                {
                    continue;
                }

                // Asm steps bypass codegen: the asm is fetched from the asm service under its
                // lowercased name, and each of its lines is copied as written.
                if (path.StepsImpl[i] is StepAsm)
                {
                    var mac = path.StepsImpl[i] as StepAsm;
                    var name = mac.AsmName.ToLower();
                    var step = asms.GetAsm(name);
                    foreach (var line in step.Lines)
                    {
                        r.AddCode(new NyasmCommand(line.OriginalText));
                    }
                }
                else
                {
                    r.AddCode(path.StepsImpl[i].codegen(provider));
                }
                // Matching only the last var-op step means earlier var-op steps run with the
                // backup still in place, and restore is called exactly once.
                if (vop != null && path.StepsImpl[i] == vop)
                {
                    r.AddCode(new NyasmCommand(CodegenCommand.VarOpRestoreMacroName));
                }
            }
            // Unlike the loop, this check still sees a trailing StepSystemFunctionEnd. A path
            // ending in one therefore emits neither that step nor the jump to
            // @@PATH_INTERRUPT_RET. An empty path gets the label and the jump.
            if (!(path.StepsImpl.Count > 0 && (path.StepsImpl[path.StepsImpl.Count - 1] is StepPath ||
                path.StepsImpl[path.StepsImpl.Count - 1] is StepSystemFunctionEnd
                || path.StepsImpl[path.StepsImpl.Count - 1] is StepSystemFunctionIntRet)))
            {
                r.AddCode(new NyasmCommand(AsmCommandNY45.XJMP, CodegenHelper.AsExpression("@@PATH_INTERRUPT_RET")));
            }
            r.AddCode(NyasmLineSeparator.Instance);
            return r;
        }

        /// <summary>
        /// Emits the serial receive handler under the fixed label L_SCRX_Path rather than a
        /// formatted path label. It emits every step, including a trailing end step, and always
        /// returns with LJMP to L_SCRX_Path_Ret.
        /// </summary>
        private INyasmCodeCollection collectScRx(QCodePath path, IServiceProvider provider)
        {
            var r = new NyasmCodeCollection();
            r.AddCode(new NyasmLabel("L_SCRX_Path"));
            foreach (var step in path.StepsImpl)
            {
                r.AddCode(step.codegen(provider));
            }
            r.AddCode(new NyasmCommand(AsmCommandNY45.LJMP, CodegenHelper.AsExpression("L_SCRX_Path_Ret")));
            r.AddCode(NyasmLineSeparator.Instance);
            return r;
        }
    }
}
