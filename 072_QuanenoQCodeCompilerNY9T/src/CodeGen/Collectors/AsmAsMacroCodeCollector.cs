/*
 * Wraps each inline assembly block that AsmCodegenHelper returns for macro use in a NYASM macro.
 * The macro is named RenderFormat.ASM_PREFIX plus the block name, and the results are exposed
 * through Macros. Collect gathers every block's macro into one collection and adds a header
 * comment only when something was produced. collectSingle turns each source line into a location
 * record followed by its converted code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    internal class AsmAsMacroCodeCollector : INyasmMacroProvider, INyasmContentProvider
    {
        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCodeCollection> Macros
        {
            get { return this.codes; }
        }

        public void Collect(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();
            foreach (QCodeAsm asm in AsmCodegenHelper.GetAsmsAsMacro(provider))
            {
                codes.AddCode(this.collectSingle(asm, provider));
            }

            // The collection is added to the list even when empty, just without the header.
            if (codes.CodeCount > 0)
            {
                codes.InsertCode(0, new NyasmComment("ASM(s) as macro"));
            }

            this.codes.Add(codes);
        }

        /// <summary>
        /// Backs Macros; each Collect call appends exactly one collection.
        /// </summary>
        public List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            string name = RenderFormat.ASM_PREFIX + asm.Name;
            var asmLines = asm.Lines;

            // convert formated
            if (asmLines.Count() == 1)
            {
                // A block held as a single text line is split on newline into separate lines;
                // every piece gets the original's start line, column 0, and its own length as end
                // column.
                string[] lines = asm.Lines.First().OriginalText.Split('\n');
                asmLines = new List<QCodeAsmLine>();
                var firstLine = asm.Lines.First();
                int line = firstLine.Location.StartLine;
                foreach (string ln in lines)
                {
                    asmLines.Add(new QCodeAsmLine()
                    {
                        OriginalText = ln,
                        Location = new Location(line, 0, line, ln.Length)
                    });
                }
            }


            NyasmCodeCollection codes = new NyasmCodeCollection();

            codes.AddCode(new NyasmComment("ASM " + asm.Name));
            // The macro body is wrapped in a code group, and both are closed at the end in reverse
            // order of opening.
            codes.AddCode(new NyasmBeginMacro(name));
            codes.AddCode(NyasmBeginGroupCode.Instance);

            foreach (QCodeAsmLine line in asmLines)
            {
                // Each converted line follows a record of its source location.
                codes.AddCode(new NyasmRecordLocation(line.Location));
                codes.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }

            codes.AddCode(NyasmEndGroupCode.Instance);
            codes.AddCode(NyasmEndMacro.Instance);
            return codes;
        }
    }
}
