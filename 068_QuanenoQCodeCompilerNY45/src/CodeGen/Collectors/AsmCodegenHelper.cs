/*
 * Turns inline assembly blocks held by the asm service into Nyasm code. ExtraAsmCodeCollector asks
 * AsmCodegenHelper.GetExtraAsms for blocks with a zero reference count. It renders each one as a
 * labelled group of converted lines ending in a jump to @@MAIN, and stores the result for
 * Routines. AsmCodegenHelper also picks out the referenced snippet blocks and converts single
 * lines, resolving include directives through the user-file service.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Syntax;
using System;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class ExtraAsmCodeCollector: INyasmRoutineProvider, INyasmContentProvider
    {
        /// <summary>
        /// Gains one collection per Collect call, even when no extra block exists, so calling
        /// Collect twice leaves two entries.
        /// </summary>
        public List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();

        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return codes;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            var result = new NyasmCodeCollection();
            foreach (var item in AsmCodegenHelper.GetExtraAsms(provider))
            {
                result.AddCode(collectSingle(item, provider));
            }
            // The header goes in front only when at least one block was rendered; inserting at
            // index 0 puts it before the blocks.
            if (result.CodeCount > 0)
            {
                result.InsertCode(0, new NyasmCodeCollection().AddCode(NyasmBeginBlockComment.Instance).AddCode(new NyasmComment("Extra ASM(s)")).AddCode(NyasmEndBlockComment.Instance));
            }
            codes.Add(result);
        }

        INyasmCodeCollection collectSingle(QCodeAsm asm, IServiceProvider provider)
        {
            var lines = asm.Lines;
            if (lines.Count() == 1)
            {
                var lns = asm.Lines.First().OriginalText.Split('\n');
                lines = new List<QCodeAsmLine>();
                var lineNo = asm.Lines.First().Location.StartLine;
                foreach (var item in lns)
                {
                    lines.Add(new QCodeAsmLine()
                    {
                        OriginalText = item,
                        Location = new Location(lineNo, 0, lineNo, item.Length)
                    });
                }
            }
            var result = new NyasmCodeCollection();
            result.AddCode(new NyasmComment("ASM: " + asm.Name));
            result.AddCode(new NyasmLabel(RenderFormat.ASM_PREFIX + asm.Name));
            result.AddCode(NyasmBeginGroupCode.Instance);
            foreach (var item in lines)
            {
                result.AddCode(new NyasmRecordLocation(item.Location));
                result.AddCode(AsmCodegenHelper.ConvertLine(item.OriginalText, provider));
            }
            // Every block ends with an XJMPMAIN to @@MAIN, placed after its converted lines and
            // before the group is closed.
            result.AddCode(new NyasmCommand(AsmCommandNY45.XJMPMAIN, new NyasmIdentifierExpression("@@MAIN")));
            result.AddCode(NyasmEndGroupCode.Instance);
            result.AddCode(NyasmLineSeparator.Instance);
            return result;
        }

    }
    static class AsmCodegenHelper
    {
        /// <summary>
        /// Lazily yields referenced code-snippet blocks. It skips any block whose name matches,
        /// ignoring case, an ASM step of a path named "interrupt" in any letter case; the step
        /// search reruns for each candidate block.
        /// </summary>
        public static IEnumerable<QCodeAsm> GetAsmsAsMacro(IServiceProvider provider)
        {
            var service = provider.GetService<IAsmService>();
            var pathService = provider.GetService<IPathService>();
            foreach (var item in service.Where(o => o.RefCount != 0 && o.ExpansionType == Quaneno.QCode.ExpansionType.CODE_SNIPPET))
            {
                bool used = false;
                foreach (var step in pathService.OfType<NY45.Model.Paths.QCodePath>().Where(o => string.Compare("interrupt", o.Name, true) == 0).SelectMany(o => o.StepsImpl).Where(step => step.Type == StepType.TYPE_ASM))
                {
                    if (string.Compare(item.Name, step.Name, true) == 0)
                    {
                        used = true;
                        break;
                    }
                }
                if (used) continue;
                yield return item;
            }
        }

        public static IEnumerable<QCodeAsm> GetExtraAsms(IServiceProvider provider)
        {
            // Only blocks with RefCount exactly 0 are returned, so these never overlap the nonzero
            // blocks that GetAsmsAsMacro returns.
            var service = provider.GetService<IAsmService>();
            return service.Where(o => o.RefCount == 0);
        }

        /// <summary>
        /// CMD captures "#include" or "includata"; "includata" matches with or without a
        /// leading '#'. The file name may not contain quotes, and an optional trailing
        /// ';' comment is allowed.
        /// </summary>
        static Regex includeStmtRegex = new Regex(@"^(?<CMD>#(include)|#?(includata))[ \t]*\""(?<FILE>[^\""]*)\""[ \t]*(?<COMMENT>;.*)?$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Tries comment, then include, and otherwise passes the text through as a raw line. For
        /// '#include "lib.inc"', CMD is '#include' and FILE is 'lib.inc', which FindUserFile
        /// resolves before it becomes the string operand; for 'includata "t.bin"', CMD has no '#'.
        /// </summary>
        public static INyasmCode ConvertLine(string line, IServiceProvider provider)
        {
            var svc = provider.GetService<IFindUserFileService>();
            // A line whose first non-blank character is ';' becomes a comment holding the line
            // minus its first character.
            if (line.Trim().StartsWith(";")) return new NyasmComment(line.Substring(1));
            var m = includeStmtRegex.Match(line);
            if (m.Success)
            {
                var cmd = m.Groups["CMD"].Value;
                var file = svc.FindUserFile(m.Groups["FILE"].Value);
                var comment = m.Groups["COMMENT"].Value;
                return new NyasmCommand(cmd, new NyasmStringExpression(file));
            }
            return new NyasmRawLine(line);
        }
    }
}
