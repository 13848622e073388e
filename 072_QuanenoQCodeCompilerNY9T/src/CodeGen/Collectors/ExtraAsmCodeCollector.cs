/*
 * Emits extra inline assembly blocks as NYASM routines. Each block gets a label of
 * RenderFormat.ASM_PREFIX plus its name, then its converted lines, then a closing jump to @@MAIN.
 * Collect puts all blocks into one collection exposed through Routines and adds a header comment
 * only when at least one block exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen.Collectors
{
    internal class ExtraAsmCodeCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCodeCollection> Routines
        {
            get { return this.codes; }
        }

        public void Collect(IServiceProvider provider)
        {
            NyasmCodeCollection codes = new NyasmCodeCollection();
            foreach (QCodeAsm asm in AsmCodegenHelper.GetExtraAsms(provider))
            {
                codes.AddCode(this.collectSingle(asm, provider));
            }

            if (codes.CodeCount > 0)
            {
                codes.InsertCode(0, new NyasmComment("Extra ASM(s)"));
            }

            // The collection is added even when no block was found.
            this.codes.Add(codes);
        }

        /// <summary>
        /// Backs Routines; each Collect call appends exactly one collection.
        /// </summary>
        public List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var asmLines = asm.Lines;

            // convert formated
            if (asmLines.Count() == 1)
            {
                // A block held as a single text line is split on newline; every piece is given the
                // original's start line, column 0, and its own length as end column.
                string[] lines = asm.Lines.First().OriginalText.Split('\n');
                asmLines = new List<QCodeAsmLine>();
                var firstLine = asm.Lines.First();
                int line = firstLine.Location.StartLine;
                foreach (string ln in lines)
                {
                    asmLines.Add(new QCodeAsmLine()
                    {
                        OriginalText = ln,
                        Location = new Syntax.Location(line, 0, line, ln.Length)
                    });
                }
            }

            NyasmCodeCollection codes = new NyasmCodeCollection();
            codes.AddCode(new NyasmComment("ASM: " + asm.Name));
            codes.AddCode(new NyasmLabel(RenderFormat.ASM_PREFIX + asm.Name));
            codes.AddCode(NyasmBeginGroupCode.Instance);
            foreach (QCodeAsmLine line in asmLines)
            {
                // Each converted line follows a record of its source location.
                codes.AddCode(new NyasmRecordLocation(line.Location));
                codes.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }
            // After the block's last line, control jumps to @@MAIN from inside the code group,
            // before the group is closed.
            codes.AddCode(new NyasmCommand(AsmCommand.XJMPMAIN, new NyasmIdentifierExpression("@@MAIN")));

            codes.AddCode(NyasmEndGroupCode.Instance);

            // A separator line ends each routine so consecutive blocks stay apart in the output.
            codes.AddCode(NyasmLineSeparator.Instance);

            return codes;
        }
    }
}
