/*
 * Generates Nyasm assembly for every QCode path and for the macros those paths invoke. Collect
 * walks the foreground paths from the path service. It adds empty default handlers for int_cmp,
 * int_tmr, sleep and wakeup when the user has not defined them, then appends the background1 and
 * background2 paths, all into one routine collection. Interrupt-type paths are bracketed by the
 * var-op backup and restore macros, which Collect then builds from the program configuration.
 * Routines and Macros stay empty until Collect runs, and each further call appends another routine
 * and another macro set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class PathCollector: INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider
    {
        /// <summary>
        /// Receives exactly one code collection per Collect call, holding every path's code in
        /// emission order.
        /// </summary>
        private List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
        /// <summary>
        /// Receives exactly one code collection per Collect call, holding the backup and restore
        /// macro definitions.
        /// </summary>
        private List<INyasmCodeCollection> macros = new List<INyasmCodeCollection>();

        /// <summary>
        /// macros
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                // Returns the backing list itself rather than a snapshot, so it reflects whatever
                // Collect has appended so far.
                return this.macros;
            }
        }

        /// <summary>
        /// routines
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get 
            {
                return this.routines;
            }
        }

        /// <summary>
        /// Collect all paths' code collection
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            // All three services come from the same provider passed to collectSinglePath and every
            // step's codegen, so steps see the same option and config state.
            IPathService pathService = provider.GetService<IPathService>();
            IOptionService option = provider.GetService<IOptionService>();
            IProgramConfigService config = provider.GetService<IProgramConfigService>();

            NyasmCodeCollection routine = new NyasmCodeCollection();
            // A block-comment header opens the routine. Foreground paths follow in the enumeration
            // order of pathService.Paths, each as label, step code and an FG end command.
            routine.AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Paths")).AddCode(NyasmEndBlockComment.Instance);
            foreach (QCodePath path in pathService.Paths)
            {
                routine.AddCode(this.collectSinglePath(path, provider));
            }
            
            // op_intcmp
            if (option.IsOptionSet(OptionId.COMPARATOR_MODE))
            {
                // The int_cmp stub needs three things: the comparator option is set, its value is
                // ON, and no foreground path named int_cmp exists. If the option is not set at
                // all, no stub is produced.
                if (OptionSwitch.ON.Equals(option.GetValue(OptionId.COMPARATOR_MODE))
                    && !pathService.Exists("int_cmp", ThreadType.FG))
                {
                    // The stub uses the same FormatPathLabel naming as user paths, so it occupies
                    // the label a user-defined int_cmp path would have had.
                    routine.AddCode(this.collectDefaultIntCmpPath());
                }
            }

            // op_timer
            if (config.IsAnySet(ConfigId.COMPARATOR_CAPTURE, ConfigId.TIMER, ConfigId.COUNTER)
                && !pathService.Exists("int_tmr", ThreadType.FG))
            {
                // Emitted when any of comparator capture, timer or counter is configured and no
                // foreground int_tmr path exists. A user path with that name suppresses the stub.
                routine.AddCode(this.collectDefaultIntTmrPath());
            }

            // sleep
            if (!pathService.Exists("sleep", ThreadType.FG))
            {
                // Unlike int_cmp and int_tmr, the sleep stub has no option condition. Either the
                // user's foreground sleep path or this stub is emitted, never both.
                routine.AddCode(this.collectDefaultSleepPath());
            }

            // wakeup
            if (!pathService.Exists("wakeup", ThreadType.FG))
            {
                // Same rule as sleep: emitted whenever no foreground wakeup path exists.
                routine.AddCode(this.collectDefaultWakeupPath());
            }
            
            // background path 1
            if (pathService.Bg1Paths.Any())
            {
                // The section header appears only when at least one BG1 path exists. With no BG1
                // paths, nothing at all is emitted for this section.
                routine.AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Background1 paths")).AddCode(NyasmEndBlockComment.Instance);
                foreach (QCodeBgPath1 path in pathService.Bg1Paths)
                {
                    // Background paths take their label from FormatBgPathLabel, not
                    // FormatPathLabel, and they never get the backup and restore wrapping that
                    // interrupt paths get.
                    routine.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));
                    foreach (Step step in path.StepsImpl)
                    {
                        routine.AddCode(step.codegen(provider));
                    }
                    // The FirmwareApi argument is what distinguishes a BG1 path's end command from
                    // the FG end used by foreground paths.
                    routine.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                    routine.AddCode(NyasmLineSeparator.Instance);
                }
            }

            // background path 2
            if (pathService.Bg2Paths.Any())
            {
                // Mirrors the BG1 block, but iterates Bg2Paths and ends each path with the BG2
                // argument.
                routine.AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Background2 paths")).AddCode(NyasmEndBlockComment.Instance);
                foreach (QCodeBgPath2 path in pathService.Bg2Paths)
                {
                    routine.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));
                    foreach (Step step in path.StepsImpl)
                    {
                        routine.AddCode(step.codegen(provider));
                    }
                    routine.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                    routine.AddCode(NyasmLineSeparator.Instance);
                }
            }

            // Exactly one routine collection is added, containing the foreground, default and
            // background sections in the order built above.
            this.routines.Add(routine);
            // The macros are emitted even when no temp register qualifies. In that case both
            // macros contain only their begin and end lines, so the invocations in interrupt paths
            // still resolve.
            this.macros.Add(this.collectVarTempBackupMacro(provider));
        }

        /// <summary>
        /// collect code collection of a path
        /// </summary>
        private INyasmCodeCollection collectSinglePath(QCodePath path, IServiceProvider provider)
        {
            // These six path types are handled as interrupt paths. Every other type goes through
            // the plain path branch below.
            if (path.Type == PathType.ACSENSE
                || path.Type == PathType.ADSENSE
                || path.Type == PathType.FXTMR1
                || path.Type == PathType.MSECTMR
                || path.Type == PathType.RXHALFSEC
                || path.Type == PathType.SCTMR)
            {
                return this.collectInterruptPath(path, provider);
            }
            else
            {
                IOptionService option = provider.GetService<IOptionService>();
                string label = RenderFormat.FormatPathLabel(path.Name);
                NyasmCodeCollection code = new NyasmCodeCollection();

                // IRSEND always uses the fixed IR label, whatever the path is named.
                if (path.Type == PathType.IRSEND)
                {
                    label = "L_QCP_IrRx";
                }
                else if (path.Type == PathType.SCSTXRX)
                {
                    // SCSTXRX uses the same IR label as IRSEND when the serial control mode is IR.
                    // In any other mode it gets the fixed lowercase serial label. Both override
                    // the name-based label.
                    if (SerialControlMode.IR.Equals(option.GetValue(OptionId.SERIAL_CONTROL_MODE)))
                    {
                        label = "L_QCP_IrRx";
                    }
                    else
                    {
                        label = "l_qcp_scrx";
                    }
                }

                // The label must come before the step code so that jumps to the path land on its
                // first step.
                code.AddCode(new NyasmLabel(label));

                foreach (Step step in path.StepsImpl)
                {
                    code.AddCode(step.codegen(provider));
                }

                // Every non-interrupt foreground path ends with the FG end command, regardless of
                // its step content.
                code.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
                code.AddCode(NyasmLineSeparator.Instance);

                return code;
            }
        }

        /// <summary>
        /// collect code collection of a interrupt path
        /// </summary>
        private INyasmCodeCollection collectInterruptPath(QCodePath path, IServiceProvider provider)
        {
            IOptionService option = provider.GetService<IOptionService>();
            string label = RenderFormat.FormatPathLabel(path.Name);
            // Scans all steps and keeps the last one that is a var-op. The result is null when the
            // path contains no var-op, and then no backup or restore is emitted.
            AbstractStepVarOp lastVarOp = path.StepsImpl.OfType<AbstractStepVarOp>().LastOrDefault();
            NyasmCodeCollection code = new NyasmCodeCollection();
            code.AddCode(new NyasmLabel(label));

            if (lastVarOp != null)
            {
                // The backup invocation goes directly after the label, before any step code, so
                // the temp registers are saved before the first var-op can change them.
                code.AddCode(new NyasmCommand(CodegenCommand.VarOpBackupMacroName));
            }

            foreach (Step step in path.StepsImpl)
            {
                code.AddCode(step.codegen(provider));
                // The object casts force a reference comparison, so only the exact last var-op
                // instance triggers the restore. For example, steps [A, V1, B, V2, C] produce:
                // label, backup, A, V1, B, V2, restore, C, end.
                if (lastVarOp != null && (object)step == (object)lastVarOp)
                {
                    code.AddCode(new NyasmCommand(CodegenCommand.VarOpRestoreMacroName));
                }
            }

            // Interrupt paths end with the same FG end command as plain foreground paths.
            code.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
            code.AddCode(NyasmLineSeparator.Instance);

            return code;
        }

        /// <summary>
        /// The sleep stub holds only its fixed label and the FG end command. Its label is literal
        /// rather than built through FormatPathLabel.
        /// </summary>
        private INyasmCodeCollection collectDefaultSleepPath()
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmLabel("L_QCP_Sleep"))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(NyasmLineSeparator.Instance);
        }

        /// <summary>
        /// Same shape as the sleep stub, with its own fixed wakeup label.
        /// </summary>
        private INyasmCodeCollection collectDefaultWakeupPath()
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmLabel("L_QCP_Wakeup"))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(NyasmLineSeparator.Instance);
        }

        /// <summary>
        /// Label and FG end only. FormatPathLabel is used so the stub matches the label format of
        /// user paths.
        /// </summary>
        private INyasmCodeCollection collectDefaultIntCmpPath()
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmLabel(RenderFormat.FormatPathLabel("int_cmp")))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(NyasmLineSeparator.Instance);
        }

        /// <summary>
        /// Same shape as the int_cmp stub, for the int_tmr name.
        /// </summary>
        private INyasmCodeCollection collectDefaultIntTmrPath()
        {
            return new NyasmCodeCollection()
                .AddCode(new NyasmLabel(RenderFormat.FormatPathLabel("int_tmr")))
                .AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG))
                .AddCode(NyasmLineSeparator.Instance);
        }

        /// <summary>
        /// Collect back and restore variable code collection as a macro
        /// </summary>
        private INyasmCodeCollection collectVarTempBackupMacro(IServiceProvider provider)
        {
            // The backup and restore bodies are built in parallel, one check at a time, so the two
            // macros always touch the same registers in the same order.
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            NyasmCodeCollection backCodeCollection = new NyasmCodeCollection();
            NyasmCodeCollection restoreCodeCollection = new NyasmCodeCollection();
            backCodeCollection.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpBackupMacroName));
            restoreCodeCollection.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpRestoreMacroName));

            // A page select is emitted once for temp1 when either half qualifies. A half qualifies
            // only if both its register flag and its interrupt flag are set. The select comes
            // before the moves that depend on it.
            if ((config.IsAnySet(ConfigId.VAROP_TEMP1L) && config.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT))
                || (config.IsAnySet(ConfigId.VAROP_TEMP1H) && config.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT)))
            {
                backCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP1_PAGE)));
                restoreCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP1_PAGE)));
            }

            // The backup uses MVMA on the register and then MVAM on its backup slot. The restore
            // uses the same two commands with the operands swapped. A register that is configured
            // without its interrupt flag is not saved.
            if (config.IsAnySet(ConfigId.VAROP_TEMP1L) && config.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L)));
            }

            // The high half of temp1 shares the page select above, so no second MPG is emitted.
            if (config.IsAnySet(ConfigId.VAROP_TEMP1H) && config.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H)));
            }

            // Temp2 repeats the temp1 pattern with its own page. The page select is emitted only
            // when at least one of its halves qualifies.
            if ((config.IsAnySet(ConfigId.VAROP_TEMP2L) && config.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT))
                || (config.IsAnySet(ConfigId.VAROP_TEMP2H) && config.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT)))
            {
                backCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP2_PAGE)));
                restoreCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP2_PAGE)));
            }

            // Low half of temp2, with the same operand pairing as temp1.
            if (config.IsAnySet(ConfigId.VAROP_TEMP2L) && config.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L)));
            }

            // High half of temp2, reusing the temp2 page select.
            if (config.IsAnySet(ConfigId.VAROP_TEMP2H) && config.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H)));
            }

            // Temp3 repeats the pattern once more with its own page select.
            if ((config.IsAnySet(ConfigId.VAROP_TEMP3L) && config.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT))
                || (config.IsAnySet(ConfigId.VAROP_TEMP3H) && config.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT)))
            {
                backCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP3_PAGE)));
                restoreCodeCollection.AddCode(new NyasmCommand(AsmCommand.MPG, CodegenHelper.AsExpression(RegisterPage.VAROP_TEMP3_PAGE)));
            }

            // Low half of temp3.
            if (config.IsAnySet(ConfigId.VAROP_TEMP3L) && config.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L)));
            }

            // High half of temp3.
            if (config.IsAnySet(ConfigId.VAROP_TEMP3H) && config.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT))
            {
                backCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H_BACKUP)));
                restoreCodeCollection
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H)));
            }

            // Both macros are closed only after all three page groups have been checked.
            backCodeCollection.AddCode(NyasmEndMacro.Instance);
            restoreCodeCollection.AddCode(NyasmEndMacro.Instance);
            // The output is a header comment, the backup macro, a separator, the restore macro and
            // a separator. The macro names come from the same CodegenCommand constants that
            // collectInterruptPath invokes.
            return new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Varop temp variable back and restore"))
                .AddCode(backCodeCollection)
                .AddCode(NyasmLineSeparator.Instance)
                .AddCode(restoreCodeCollection)
                .AddCode(NyasmLineSeparator.Instance);
        }
    }
}
