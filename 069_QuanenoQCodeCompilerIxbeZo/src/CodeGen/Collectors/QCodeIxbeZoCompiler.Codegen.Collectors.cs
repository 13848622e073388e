/*
 * Builds the assembler macro section from the ASM blocks that AsmCodegenHelper marks for use as
 * macros. Collect passes each block through collectSingle, which wraps the block's converted lines
 * in a macro named with the ASM prefix. It gathers the results in a temporary collection and then
 * appends that to the shared collection that Macros returns. The renderer reads Macros only after
 * Collect has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.IxbeZo.Services;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    /// <summary>
    /// マクロとして扱う外部ASMの検出
    /// </summary>
    internal class AsmAsMacroCodeCollector : INyasmMacroProvider, INyasmContentProvider
    {
        /// <summary>
        /// Collect appends to this instance, and Macros hands out this same instance inside a
        /// one-element array.
        /// </summary>
        private NyasmCodeCollection codes = new NyasmCodeCollection();

        public IEnumerable<INyasmCodeCollection> Macros
        {
            get
            {
                return new NyasmCodeCollection[] { codes };
            }
        }

        public void Collect(IServiceProvider provider)
        {
            var tmpCodes = new NyasmCodeCollection();

            foreach (var asm in AsmCodegenHelper.GetAsmsAsMacro(provider))
            {
                tmpCodes.AddCode(collectSingle(asm, provider));
            }

            // The separator and heading are added only when at least one block was found. Both are
            // inserted at index 0, the heading first, so the separator ends up ahead of the
            // heading.
            if (tmpCodes.CodeCount > 0)
            {
                tmpCodes.InsertCode(0, new NyasmComment("ASM(s) as macro"));
                tmpCodes.InsertCode(0, NyasmLineSeparator.Instance);
            }

            codes.AddCode(tmpCodes);
        }

        private INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var name = RenderFormat.ASM_PREFIX + asm.Name;
            var lines = asm.Lines;

            if (lines.Count() == 1)
            {
                var statements = lines.First().OriginalText.Split('\n');
                lines = new List<QCodeAsmLine>();
                // This reads asm.Lines rather than lines, because lines has just been replaced by
                // an empty list.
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
                new NyasmComment("ASM: " + name),
                new NyasmBeginMacro(name, new string[]{ }),
                NyasmBeginGroupCode.Instance,
            });
            foreach (var line in lines)
            {
                tmp_codes.AddCode(new NyasmRecordLocation(line.Location));
                tmp_codes.AddCode(AsmCodegenHelper.ConvertLine(line.OriginalText, provider));
            }
            tmp_codes.AddCode(new INyasmCode[]{
                NyasmEndMacro.Instance,
                NyasmEndGroupCode.Instance,
                NyasmLineSeparator.Instance
            });

            return tmp_codes;
        }
    }
}
