/*
 * Emits every ASM block that AsmCodegenHelper.GetExtraAsms selects as a labelled routine instead
 * of a macro. The steps match the macro collector: blocks are gathered into a temporary
 * collection, a heading comment is added only when at least one exists, and the result is appended
 * to codes, which Routines exposes. Each routine is a label, then group-bracketed converted lines,
 * each with its location record, then a line separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.CodeGen;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class ExtraAsmCodeCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                // Wraps the single collection in a new one-element array on each read.
                return new INyasmCodeCollection[] { codes };
            }
        }

        private NyasmCodeCollection codes = new NyasmCodeCollection();

        public void Collect(IServiceProvider provider)
        {
            var fileSvc = provider.GetService<IFindUserFileService>();

            NyasmCodeCollection macros = new NyasmCodeCollection();
            foreach (var asm in AsmCodegenHelper.GetExtraAsms(provider))
            {
                macros.AddCode(collectSingle(asm, provider));
            }

            // The "Extra ASM(s)" heading goes first, and only when at least one routine was
            // produced.
            if (macros.CodeCount > 0)
            {
                macros.InsertCode(0, new NyasmComment("Extra ASM(s)"));
            }

            // The temporary collection is appended even when it is empty.
            codes.AddCode(macros);
        }

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var lines = asm.Lines;
            // A block stored as one line is split on '\n', so each physical line gets its own
            // location record.
            if (lines.Count() == 1)
            {
                var wholeLines = asm.Lines.First().OriginalText.Split('\n');
                lines = new List<QCodeAsmLine>();
                // Every split line reuses the block's start line, with columns running from 0 to
                // that line's length.
                var line = asm.Lines.First().Location.StartLine;

                foreach (var wholeLine in wholeLines)
                {
                    lines.Add(new QCodeAsmLine()
                    {
                        OriginalText = wholeLine,
                        Location = new Location(line, 0, line, wholeLine.Length)
                    });
                }
            }

            var codes = new NyasmCodeCollection();
            codes.AddCode(new NyasmComment("ASM: " + asm.Name));
            // The label uses the same ASM_PREFIX plus name that the macro collector uses as a
            // macro name.
            codes.AddCode(new NyasmLabel(RenderFormat.ASM_PREFIX + asm.Name));
            codes.AddCode(NyasmBeginGroupCode.Instance);

            foreach (var line in lines)
            {
                codes.AddCode(new NyasmRecordLocation(line.Location));
                codes.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }

            codes.AddCode(NyasmEndGroupCode.Instance);
            // The separator follows the closing group marker and ends each routine.
            codes.AddCode(NyasmLineSeparator.Instance);

            return codes;
        }
    }
}
