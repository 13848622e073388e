/*
 * Turns the program's paths into assembler routines and builds one macro pair that backs up and
 * restores the var-op temp registers. Collect reads foreground paths from the path service and
 * then any background-1 and background-2 paths. It emits each path as a label, the code of each of
 * its steps, and an M_QCI_End command with the matching firmware target. Interrupt paths that use
 * var-op steps call the backup and restore macros by name. Those macros are built from the same
 * program config flags and only appear in the output when at least one temp register qualifies.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors {

    internal class PathCodeCollector : INyasmRoutineProvider, INyasmContentProvider, INyasmMacroProvider {

        /// <summary>
        /// Empty until Collect runs; each call to Collect appends one more macro collection.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Macros { get { return this.macros; } }

        /// <summary>
        /// Like Macros, filled only by Collect; each call appends one routine collection holding
        /// every path.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Routines { get { return this.routines; } }

        /// <summary>
        /// Everything goes into a single collection: a "Paths" block comment, then the foreground
        /// paths in service order, then each background section. The macro is built after the
        /// routines are stored, so the macros that interrupt paths name are always produced in the
        /// same call.
        /// </summary>
        public void Collect(IServiceProvider provider) {
            IPathService pathSrv = provider.GetService<IPathService>();

            var collection = new NyasmCodeCollection()
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Paths"))
                .AddCode(NyasmEndBlockComment.Instance);
            // Each foreground path goes through collectSinglePath, which hands interrupt paths to
            // collectInterrupt.
            foreach (var path in pathSrv.Paths) {
                collection.AddCode(collectSinglePath(path, provider));
            }

            // A background section, including its block comment, is emitted only when the service
            // lists at least one path of that kind.
            if (pathSrv.Bg1Paths.Any()) {
                collection.AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Background1 paths"))
                    .AddCode(NyasmEndBlockComment.Instance);
                foreach (var path in pathSrv.Bg1Paths) {
                    // Background paths use the background label format instead of the foreground
                    // one and never get the backup and restore macro calls.
                    collection.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));
                    foreach (var step in path.StepsImpl) {
                        collection.AddCode(step.codegen(provider));
                    }
                    // The end command names FirmwareApi.BG1 here, where foreground paths use
                    // FirmwareApi.FG.
                    collection.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG1));
                    collection.AddCode(NyasmLineSeparator.Instance);
                }
            }
            if (pathSrv.Bg2Paths.Any()) {
                collection.AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Background2 paths"))
                    .AddCode(NyasmEndBlockComment.Instance);
                foreach (var path in pathSrv.Bg2Paths) {
                    collection.AddCode(new NyasmLabel(RenderFormat.FormatBgPathLabel(path.Name)));
                    foreach (var step in path.StepsImpl) {
                        collection.AddCode(step.codegen(provider));
                    }
                    // Same layout as the background-1 loop, ending with FirmwareApi.BG2.
                    collection.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.BG2));
                    collection.AddCode(NyasmLineSeparator.Instance);
                }
            }
            this.routines.Add(collection);

            // interrupt routine backup macro
            this.macros.Add(collectVarTempBackupMacro(provider));
        }

        /// <summary>
        /// Interrupt paths are passed on before anything is built. Every other path gets a label,
        /// its steps' code in order, an FG end command and a line separator.
        /// </summary>
        private INyasmCodeCollection collectSinglePath(QCodePath path, IServiceProvider provider) {
            if (path.Type == PathType.Interrupt) {
                return collectInterrupt(path, provider);
            }

            var collection = new NyasmCodeCollection();
            var optSrv = provider.GetService<IOptionService>();
            string name = RenderFormat.FormatPathLabel(path.Name);
            // Ir paths get a fixed receive label instead of one derived from the path name.
            if (path.Type == PathType.Ir) {
                name = "L_QCP_IrRx";
            }
            else if (path.Type == PathType.Serial) {
                // A serial path shares the Ir label when the SerialControlMode option equals
                // SerialControlMode.Ir, and gets the serial label otherwise. For example, with the
                // option set to Ir, both an Ir path and a serial path would emit L_QCP_IrRx.
                if (SerialControlMode.Ir.Equals(optSrv.GetValue(OptionId.SerialControlMode))) {
                    name = "L_QCP_IrRx";
                }
                else {
                    name = "L_QCP_ScRx";
                }
            }
            collection.AddCode(new NyasmLabel(name));
            foreach (var step in path.StepsImpl) {
                collection.AddCode(step.codegen(provider));
            }
            collection.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
            collection.AddCode(NyasmLineSeparator.Instance);
            return collection;
        }

        /// <summary>
        /// Wraps the var-op steps of an interrupt path with calls to the backup and restore macros,
        /// so the temp registers they use are saved on entry.
        /// </summary>
        private INyasmCodeCollection collectInterrupt(QCodePath path, IServiceProvider provider) {
            var collection = new NyasmCodeCollection();
            var optSrv = provider.GetService<IOptionService>();
            var programcfgSrv = provider.GetService<IProgramConfig>();

            // True when any one of the six *_INTERRUPT temp flags is set. This single flag gates
            // both macro calls below.
            var useInterruptBackupRestore = programcfgSrv.IsAnySet(
                ConfigId.VAROP_TEMP1H_INTERRUPT,
                ConfigId.VAROP_TEMP1L_INTERRUPT,
                ConfigId.VAROP_TEMP2H_INTERRUPT,
                ConfigId.VAROP_TEMP2L_INTERRUPT,
                ConfigId.VAROP_TEMP3H_INTERRUPT,
                ConfigId.VAROP_TEMP3L_INTERRUPT);
            string name = RenderFormat.FormatPathLabel(path.Name);

            // 最后一个AbstractStepVarOp
            AbstractStepVarOp lastVarOp = path.StepsImpl.OfType<AbstractStepVarOp>().LastOrDefault();

            collection.AddCode(new NyasmLabel(name));
            // The backup call goes straight after the label, before the first step's code.
            if (lastVarOp != null && useInterruptBackupRestore) {
                // 备份中断中使用到的temp变量
                collection.AddCode(
                    new NyasmCommand(
                        CodegenCommand.VarOpBackupMacroName));
            }
            // For steps [A, V1, B, V2, C], where V1 and V2 are var-op steps and the flag is set,
            // the output is: label, backup, A, V1, B, V2, restore, C, end. The restore follows
            // only the last var-op step, so steps after it run after the restore.
            foreach (var step in path.StepsImpl) {
                collection.AddCode(step.codegen(provider));
                // The step is matched to lastVarOp with ==, so the restore is placed only after
                // that step's code.
                if (lastVarOp != null && step == lastVarOp && useInterruptBackupRestore) {
                    // Step执行完成，恢复temp变量
                    collection.AddCode(
                        new NyasmCommand(
                            CodegenCommand.VarOpRestoreMacroName));
                }
            }
            collection.AddCode(new NyasmCommand("M_QCI_End", FirmwareApi.FG));
            collection.AddCode(NyasmLineSeparator.Instance);
            return collection;
        }

        /// <summary>
        /// Builds the backup body in cb and the restore body in cr side by side. Every command
        /// added to one has a matching command in the other, so the two are empty or non-empty
        /// together.
        /// </summary>
        private INyasmCodeCollection collectVarTempBackupMacro(IServiceProvider provider) {
            var sce = provider.GetService<IProgramConfig>();
            var cb = new NyasmCodeCollection();
            var cr = new NyasmCodeCollection();
            // For each temp register, the page command is emitted once when either half qualifies.
            // A half qualifies only when both its own flag and its *_INTERRUPT flag are set. So if
            // only TEMP1H qualifies, the page command is followed by the TEMP1H moves alone.
            if ((sce.IsAnySet(ConfigId.VAROP_TEMP1L) && sce.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT)) ||
                (sce.IsAnySet(ConfigId.VAROP_TEMP1H) && sce.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT)))
            {
                cb.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP1_PAGE.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP1_PAGE.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP1L) && sce.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT)) {
                // Backup uses MVMA on the working register, then MVAM on its _BACKUP register.
                // Restore uses the same two commands with the operands swapped.
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP1L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP1L_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP1L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP1L.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP1H) && sce.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT)) {
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP1H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP1H_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP1H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP1H.AsExpression()));
            }
            // Same page-then-halves pattern as TEMP1, using the TEMP2 page and flags.
            if ((sce.IsAnySet(ConfigId.VAROP_TEMP2L) && sce.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT)) ||
                (sce.IsAnySet(ConfigId.VAROP_TEMP2H) && sce.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT)))
            {
                cb.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP2_PAGE.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP2_PAGE.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP2L) && sce.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT)) {
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP2L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP2L_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP2L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP2L.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP2H) && sce.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT)) {
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP2H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP2H_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP2H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP2H.AsExpression()));
            }
            // Same pattern again for TEMP3, the last of the three temp registers.
            if ((sce.IsAnySet(ConfigId.VAROP_TEMP3L) && sce.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT)) ||
                (sce.IsAnySet(ConfigId.VAROP_TEMP3H) && sce.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT)))
            {
                cb.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP3_PAGE.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MPG, RegisterPage.VAROP_TEMP3_PAGE.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP3L) && sce.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT)) {
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP3L.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP3L_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP3L_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP3L.AsExpression()));
            }
            if (sce.IsAnySet(ConfigId.VAROP_TEMP3H) && sce.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT)) {
                cb.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP3H.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP3H_BACKUP.AsExpression()));
                cr.AddCode(new NyasmCommand(AsmCommand.MVMA, RegisterName.VAROP_TEMP3H_BACKUP.AsExpression()))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, RegisterName.VAROP_TEMP3H.AsExpression()));
            }
            // The macro headers are inserted at index 0 only now, after the bodies are known to be
            // non-empty, so the page and move commands end up inside the macro definitions.
            if (cb.Codes.Any() && cr.Codes.Any()) {
                cb.InsertCode(0, new NyasmBeginMacro(CodegenCommand.VarOpBackupMacroName));
                cb.AddCode(NyasmEndMacro.Instance);
                cr.InsertCode(0, new NyasmBeginMacro(CodegenCommand.VarOpRestoreMacroName));
                cr.AddCode(NyasmEndMacro.Instance);
                return new NyasmCodeCollection()
                    .AddCode(NyasmBeginBlockComment.Instance)
                    .AddCode(new NyasmComment("Varop temp variable backup and restore"))
                    .AddCode(NyasmEndBlockComment.Instance)
                    .AddCode(cb)
                    .AddCode(NyasmLineSeparator.Instance)
                    .AddCode(cr)
                    .AddCode(NyasmLineSeparator.Instance);
            }
            else {
                // An empty collection is returned when no temp register qualifies, so nothing is
                // emitted for the macros.
                return new NyasmCodeCollection();
            }
        }

        /// <summary>
        /// Shared with Collect and read through Macros. Never cleared, so results accumulate across
        /// calls.
        /// </summary>
        private List<INyasmCodeCollection> macros = new List<INyasmCodeCollection>();
        /// <summary>
        /// Read through Routines and, like macros, only appended to.
        /// </summary>
        private List<INyasmCodeCollection> routines = new List<INyasmCodeCollection>();
    }
}
