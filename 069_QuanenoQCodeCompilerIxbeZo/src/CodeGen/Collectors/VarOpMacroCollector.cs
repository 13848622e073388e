/*
 * Builds two assembler macros, one that copies each enabled temporary variable register into its
 * backup location and one that copies the backups back, and exposes them through a single code
 * collection. Collect reads the program configuration and includes a register only when both its
 * own flag and its matching interrupt flag are set. The two macros are built side by side so they
 * name the same registers in the same order, and are then appended to the shared collection behind
 * a block comment header.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// Acts as a macro provider whose output exists only after Collect has run.
    /// </summary>
    internal class VarOpMacroCollector : INyasmMacroProvider
    {
        /// <summary>
        /// Each read returns a new one-element array around the same codes instance, so it reflects
        /// whatever Collect has appended so far.
        /// </summary>
        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                return new[] { codes };
            }
        }

        /// <summary>
        /// Never cleared, so every call to Collect appends another header and another pair of
        /// macros.
        /// </summary>
        private NyasmCodeCollection codes = new NyasmCodeCollection();

        /// <summary>
        /// Builds both macros in local collections first and adds them to codes only at the end.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfigService>();

            // Kept separate so each macro can be opened, filled and closed on its own.
            NyasmCodeCollection cBackup = new NyasmCodeCollection();
            NyasmCodeCollection cRestore = new NyasmCodeCollection();

            // Both macros are opened even if no register qualifies, which still yields a begin and
            // end pair with no commands.
            cBackup.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpBackupMacroName));
            cRestore.AddCode(new NyasmBeginMacro(CodegenCommand.VarOpRestoreMacroName));

            // Both flags must be set: a register set without its interrupt flag is left out of
            // both macros. For example, if only TEMP2H and TEMP2H_INTERRUPT are set, the backup
            // macro holds just the TEMP2H pair.
            if (config.IsAnySet(ConfigId.VAROP_TEMP1L) && config.IsAnySet(ConfigId.VAROP_TEMP1L_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L_BACKUP)));
                // Restore uses the same two commands with the operands swapped, reading the backup
                // and writing the register.
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1L)));
            }

            // The remaining blocks repeat the same pattern for TEMP1H, TEMP2L, TEMP2H, TEMP3L and
            // TEMP3H, keeping the two macros in step.
            if (config.IsAnySet(ConfigId.VAROP_TEMP1H) && config.IsAnySet(ConfigId.VAROP_TEMP1H_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H_BACKUP)));
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP1H)));
            }

            if (config.IsAnySet(ConfigId.VAROP_TEMP2L) && config.IsAnySet(ConfigId.VAROP_TEMP2L_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L_BACKUP)));
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2L)));
            }

            if (config.IsAnySet(ConfigId.VAROP_TEMP2H) && config.IsAnySet(ConfigId.VAROP_TEMP2H_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H_BACKUP)));
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP2H)));
            }

            if (config.IsAnySet(ConfigId.VAROP_TEMP3L) && config.IsAnySet(ConfigId.VAROP_TEMP3L_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L_BACKUP)));
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3L)));
            }

            if (config.IsAnySet(ConfigId.VAROP_TEMP3H) && config.IsAnySet(ConfigId.VAROP_TEMP3H_INTERRUPT))
            {
                cBackup
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H_BACKUP)));
                cRestore
                    .AddCode(new NyasmCommand(AsmCommand.MVMA, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H_BACKUP)))
                    .AddCode(new NyasmCommand(AsmCommand.MVAM, CodegenHelper.AsExpression(RegisterName.VAROP_TEMP3H)));
            }

           
            // Each macro is closed only after all six checks, so every qualifying pair lands
            // inside it.
            cBackup.AddCode(NyasmEndMacro.Instance);
            cRestore.AddCode(NyasmEndMacro.Instance);

            // Output order is the comment header, the backup macro, a separator, the restore macro
            // and a final separator.
            this.codes
                .AddCode(NyasmBeginBlockComment.Instance)
                .AddCode(new NyasmComment("Varop temp variable back and restore"))
                .AddCode(NyasmEndBlockComment.Instance)
                .AddCode(cBackup)
                .AddCode(NyasmLineSeparator.Instance)
                .AddCode(cRestore)
                .AddCode(NyasmLineSeparator.Instance);
            
        }
    }
}
