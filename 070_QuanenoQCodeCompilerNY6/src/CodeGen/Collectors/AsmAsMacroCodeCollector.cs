/*
 * Emits each referenced macro-type ASM block as an assembler macro, gathered into one collection
 * that Macros hands out. Collect walks the blocks chosen by AsmCodegenHelper.GetAsmsAsMacro, turns
 * each into a macro through collectSingle, and appends the batch to the shared field. Macros
 * returns that same field object, so it holds content only after Collect has run, and each further
 * Collect call appends another batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class AsmAsMacroCodeCollector :
        INyasmMacroProvider, INyasmContentProvider
    {
        /// <summary>
        /// Shared output that both Collect and Macros use.
        /// </summary>
        private NyasmCodeCollection codes = new NyasmCodeCollection();

        #region INyasmContentProvider

        public void Collect(IServiceProvider provider)
        {
            var wholeCode = new NyasmCodeCollection();

            // The blocks come from a lazy query, so the asm and path services are read at this
            // point.
            foreach (var qCodeAsm in AsmCodegenHelper.GetAsmsAsMacro(provider))
            {
                wholeCode.AddCode(collectSingle(qCodeAsm, provider));
            }

            // The header goes in only when at least one macro was made; the two inserts at index 0
            // leave the separator first and the comment after it.
            if (wholeCode.CodeCount > 0)
            {
                wholeCode.InsertCode(0, new NyasmComment("ASM(s) as macro"));
                wholeCode.InsertCode(0, NyasmLineSeparator.Instance);
            }

            codes.AddCode(wholeCode);
        }

        #endregion 

        #region INyasmMacroProvider

        public IEnumerable<INyasmCodeCollection> Macros
        {
            get { return new NyasmCodeCollection[] { codes}; }
        }

        #endregion

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var macroName = RenderFormat.ASM_PREFIX + asm.Name;
            var lines = asm.Lines;
            if (lines.Count() == 1)
            {
                var text = asm.Lines.First().OriginalText;
                var segments = text.Split('\n');
                lines = new List<QCodeAsmLine>();
                var start = asm.Lines.First().Location.StartLine;
                foreach (var segment in segments)
                {
                    lines.Add(new QCodeAsmLine
                    {
                        OriginalText = segment,
                        Location = new Syntax.Location(start, 0, start, segment.Length)
                    });
                }
            }

            // This local collection holds just this one macro, apart from the field of the same
            // name.
            var codes = new NyasmCodeCollection();
            codes.AddCode(new NyasmComment("ASM: " + macroName), new NyasmBeginMacro(macroName),
                          NyasmBeginGroupCode.Instance);

            // Every line gets a location record before its converted code, so the emitted code can
            // be tied back to its source line.
            foreach (var line in lines)
            {
                codes.AddCode(
                    new NyasmRecordLocation(line.Location),
                    AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }

            // Closes the macro and the group and adds a separator between macros.
            codes.AddCode(
                NyasmEndMacro.Instance,
                NyasmEndGroupCode.Instance,
                NyasmLineSeparator.Instance);

            return codes;
        }
    }
}
