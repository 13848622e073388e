/*
 * Selects assembly routines for code generation and turns single assembly source lines into Nyasm
 * code objects. Macro routines with a nonzero reference count are yielded lazily, except those
 * whose name matches an ASM step of a path named "interrupt", ignoring case. Unreferenced routines
 * are returned separately. Each line becomes a comment, an include command or a raw line, tested
 * in that order.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors
{
    static class AsmCodegenHelper
    {
        /// <summary>
        /// The alternation splits as "#(include)" or "#?(includata)", so "includata" matches with or
        /// without a leading '#'; CMD keeps the matched text as written.
        /// </summary>
        static Regex includeStmtRegex = new Regex("^(?<CMD>#(include)|#?(includata))[ \t]*\\\"(?<FILE>[^\\\"]*)\\\"[ \t]*(?<COMMENT>;.*)?$", RegexOptions.IgnoreCase);
        public static IEnumerable<Compiler.Model.QCodeAsm> GetAsmsAsMacro(IServiceProvider provider)
        {
            var service = provider.GetService<IAsmService>();
            var pathService = provider.GetService<IPathService>();

            // Zero-reference items are left out here and returned by GetExtraAsms instead.
            foreach (var item in service.Items.Where(o => (o.RefCount != 0 && o.ExpansionType == ExpansionType.macro)))
            {
                bool dupe = false;

                // The interrupt steps are queried again for every item, and names match ignoring
                // case, so "Tick" and "tick" are treated as the same routine.
                foreach (var step in pathService.Paths.OfType<QCodePath>().Where(o => string.Compare("interrupt", o.Name, true) == 0).SelectMany(o => o.StepsImpl).Where(o => o.Type == Model.StepType.ASM))
                {
                    if (string.Compare(item.Name, step.Name, true) == 0)
                    {
                        // strip out routines which are already written as interrupt handlers
                        dupe = true;
                        break;
                    }
                }
                if (dupe) continue;

                yield return item;
            }
        }

        public static IEnumerable<Compiler.Model.QCodeAsm> GetExtraAsms(IServiceProvider provider)
        {
            var service = provider.GetService<IAsmService>();
            // Takes every zero-reference item whatever its expansion type, so this set never
            // overlaps the macro list.
            return service.Items.Where(o => (o.RefCount == 0));
        }

        public static Compiler.CodeGen.Nyasm.INyasmCode ConvertLine(string line, IServiceProvider provider)
        {
            IFindUserFileService fileService = provider.GetService<IFindUserFileService>();

            // The test ignores leading whitespace, but the comment text is cut from the untrimmed
            // line; ";done" yields "done".
            if (line.Trim().StartsWith(";"))
            {
                return new Compiler.CodeGen.Nyasm.NyasmComment(line.Substring(1));
            }

            var match = includeStmtRegex.Match(line);
            if (match.Success)
            {
                var cmd = match.Groups["CMD"].Value;
                // The quoted name is resolved through the file service before it is emitted as the
                // command's single string argument.
                var file = fileService.FindUserFile(match.Groups["FILE"].Value);
                var comment = match.Groups["COMMENT"].Value;

                return new Compiler.CodeGen.Nyasm.NyasmCommand(cmd, new Compiler.CodeGen.Nyasm.INyasmExpression[] { new Compiler.CodeGen.Nyasm.NyasmStringExpression(file) });
            }

            // Any other line is passed through unchanged.
            return new Compiler.CodeGen.Nyasm.NyasmRawLine(line);
        }
    }
}
