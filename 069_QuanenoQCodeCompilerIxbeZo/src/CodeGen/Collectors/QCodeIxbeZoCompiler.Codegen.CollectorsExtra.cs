/*
 * Emits the extra ASM blocks as callable routines rather than macros. Collect walks each block
 * that AsmCodegenHelper reports as extra and appends the output of collectSingle directly to the
 * shared collection, which Routines returns to the renderer. Each block becomes a label with the
 * ASM prefix, followed by its converted lines and a closing M_QCI_End command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.IxbeZo.Services.ThirdParty;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// 外部ASMの動作ルーチン検出
    /// </summary>
    internal class ExtraAsmCodeCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect fills this collection in place, and Routines wraps this same instance, so
        /// readers see whatever Collect has added by then.
        /// </summary>
        private NyasmCodeCollection codes = new NyasmCodeCollection();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return new NyasmCodeCollection[] { codes };
            }
        }

        public void Collect(IServiceProvider provider)
        {
            foreach (var asm in AsmCodegenHelper.GetExtraAsms(provider))
            {
                codes.AddCode(collectSingle(asm, provider));
            }

            // The check runs after the loop so that an empty result gets no heading. Both inserts
            // go to index 0, which leaves the separator before the heading.
            if (codes.CodeCount > 0)
            {
                codes.InsertCode(0, new NyasmComment("Extra ASM(s)"));
                codes.InsertCode(0, NyasmLineSeparator.Instance);
            }
        }

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var lines = asm.Lines;
            // This uses the same single-line splitting as the macro collector. Every split piece
            // keeps the start line of the original line, with columns running from 0 to the
            // piece's length.
            if (lines.Count() == 1)
            {
                var statements = lines.First().OriginalText.Split('\n');
                lines = new List<QCodeAsmLine>();
                var lineNumber = asm.Lines.First().Location.StartLine;
                foreach (var elem in statements)
                {
                    lines.Add(new QCodeAsmLine()
                    {
                        OriginalText = elem,
                        Location = new Quaneno.QCode.Syntax.Location(lineNumber, 0, lineNumber, elem.Length)
                    });
                }
            }

            var tmp_codes = new NyasmCodeCollection();
            tmp_codes.AddCode(new INyasmCode[]{
                new NyasmComment("ASM: " + asm.Name),
                new NyasmLabel(RenderFormat.ASM_PREFIX + asm.Name),
                NyasmBeginGroupCode.Instance,
            });
            foreach (var line in lines)
            {
                tmp_codes.AddCode(new INyasmCode[]{
                    new NyasmRecordLocation(line.Location),
                });
                tmp_codes.AddCode(new INyasmCode[]{
                    AsmCodegenHelper.ConvertLine(line.OriginalText, provider)
                });
            }
            // Each routine ends with M_QCI_End, which is given FirmwareApi.FG, before its group is
            // closed.
            tmp_codes.AddCode(new INyasmCode[]{
                new NyasmCommand("M_QCI_End", FirmwareApi.FG),
                NyasmEndGroupCode.Instance,
                NyasmLineSeparator.Instance,
            });

            return tmp_codes;
        }
    }
}
