/*
 * Emits every unreferenced ASM block as a labelled routine that ends with the firmware M_QCI_End
 * command. Collect asks AsmCodegenHelper for these blocks, builds each one through collectSingle,
 * and appends it to the shared field. Routines exposes that field, so it is empty until Collect
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal class ExtraAsmCodeCollector :
        INyasmRoutineProvider, INyasmContentProvider
    {
        private NyasmCodeCollection codes = new NyasmCodeCollection();

        #region INyasmContentProvider

        public void Collect(IServiceProvider provider)
        {
            foreach (var qCodeAsm in AsmCodegenHelper.GetExtraAsms(provider))
            {
                codes.AddCode(collectSingle(qCodeAsm, provider));
            }

            // The check covers the whole accumulated collection, so a later Collect call inserts
            // another header at the front whenever the collection is non-empty.
            if (codes.CodeCount > 0)
            {
                codes.InsertCode(0, new NyasmComment("Extra ASM(s)"));
                codes.InsertCode(0, NyasmLineSeparator.Instance);
            }
        }

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var lines = asm.Lines;
            // The same splitting as the macro collector: a one-line block is split on '\n', and
            // each piece is placed on the block's start line, column 0 to its length.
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

            var code = new NyasmCodeCollection();
            // Unlike the macro form, the block begins at a plain label made from ASM_PREFIX and
            // the name, so it can be reached as a routine.
            code.AddCode(
                new NyasmComment("ASM: " + asm.Name),
                new NyasmLabel(RenderFormat.ASM_PREFIX + asm.Name),
                NyasmBeginGroupCode.Instance);

            foreach (var line in lines)
            {
                code.AddCode(new NyasmRecordLocation(line.Location));
                code.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }

            // Each routine ends with M_QCI_End on FG rather than a macro end, then closes its
            // group.
            code.AddCode(
                new NyasmCommand("M_QCI_End", FirmwareApi.FG),
                NyasmEndGroupCode.Instance,
                NyasmLineSeparator.Instance);

            return code;
        }
        #endregion

        #region INyasmRoutineProvider

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get { return new NyasmCodeCollection[] { codes }; }
        }

        #endregion
    }
}
