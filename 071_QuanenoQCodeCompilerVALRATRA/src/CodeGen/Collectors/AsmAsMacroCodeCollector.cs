/*
 * Emits every ASM block that AsmCodegenHelper.GetAsmsAsMacro selects as an assembler macro named
 * ASM_PREFIX plus the block name. Collect builds the macros into a temporary collection, adds a
 * heading comment when at least one exists, and appends the result to codes, which Macros exposes.
 * Each macro wraps its converted lines in group markers, and every line is preceded by a record of
 * its source location.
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
    class AsmAsMacroCodeCollector : INyasmMacroProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                return new INyasmCodeCollection[] { codes };
            }
        }

        /// <summary>
        /// Macros returns this collection wrapped in a new one-element array.
        /// </summary>
        public INyasmCodeCollection codes = new NyasmCodeCollection();

        public void Collect(IServiceProvider provider)
        {
            var fileSvc = provider.GetService<IFindUserFileService>();

            NyasmCodeCollection macros = new NyasmCodeCollection();
            foreach (var asm in AsmCodegenHelper.GetAsmsAsMacro(provider))
            {
                macros.AddCode(collectSingle(asm, provider));
            }

            // The heading comment goes first, and only when at least one macro was produced.
            if (macros.CodeCount > 0)
            {
                macros.InsertCode(0, new NyasmComment("ASM(s) as macro"));
            }

            // The temporary collection is appended even when it is empty.
            codes.AddCode(macros);
        }

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var macroName = RenderFormat.ASM_PREFIX + asm.Name;

            var lines = asm.Lines;
            if (lines.Count() == 1)
            {
                var wholeLines = asm.Lines.First().OriginalText.Split('\n');
                lines = new List<QCodeAsmLine>();
                // Every split line reuses the block's start line, so all of them report the same
                // line number.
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

            // This local collection shadows the field of the same name and holds just this one
            // macro.
            var codes = new NyasmCodeCollection();
            codes.AddCode(new NyasmComment("ASM " + asm.Name));
            codes.AddCode(new NyasmBeginMacro(macroName));
            // The group markers sit inside the macro, so the macro body is bracketed by them.
            codes.AddCode(NyasmBeginGroupCode.Instance);

            foreach (var line in lines)
            {
                codes.AddCode(new NyasmRecordLocation(line.Location));
                // AsmCodegenHelper.ConvertLine turns each raw text line into assembler code, using
                // the same service provider.
                codes.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }

            codes.AddCode(NyasmEndGroupCode.Instance);
            codes.AddCode(NyasmEndMacro.Instance);

            return codes;
        }
    }
}
