/*
 * Chooses which ASM blocks go into generated code and converts ASM source lines into Nyasm code
 * objects. GetAsmsAsMacro yields referenced macro-type blocks, leaving out any whose name matches
 * an ASM step of a path named "interrupt". GetExtraAsms yields the blocks with no references.
 * ConvertLine turns a line into a comment, an include-style command with a resolved file path, or
 * a raw line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    internal static class AsmCodegenHelper
    {
        #region function calls
        /// <summary>
        /// A lazy iterator, so the services are queried while the caller enumerates.
        /// </summary>
        public static IEnumerable<QCodeAsm> GetAsmsAsMacro(IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            var pathService = provider.GetService<IPathService>();
            // Only blocks with a nonzero reference count and Macro expansion are considered.
            foreach (var sub in asmService.Items.Where(o => o.RefCount != 0 && o.ExpansionType == ExpansionType.Macro))
            {
                // The path list is read again for each candidate block.
                var iof = pathService.Paths.OfType<Quaneno.QCode.Compiler.NY6.Model.Paths.QCodePath>();
                bool bx = false;
                // Both the path name and the step name are compared ignoring case, so a path
                // "INTERRUPT" calling step "Foo" excludes block "foo".
                foreach (var step in iof.Where(o => string.Compare("interrupt", o.Name, true) == 0).SelectMany(o => o.StepsImpl).Where(o => o.Type == Quaneno.QCode.Compiler.NY6.Model.StepType.ASM))
                {
                    if (string.Compare(sub.Name, step.Name, true) == 0)
                    {
                        bx = true;
                        break;
                    }
                }
                if (bx)
                {
                    continue;
                }
                yield return sub;
            }
        }

        /// <summary>
        /// Blocks with a reference count of exactly zero; the collector for extra ASM emits these
        /// as labelled routines.
        /// </summary>
        public static IEnumerable<QCodeAsm> GetExtraAsms(IServiceProvider provider)
        {
            return provider.GetService<IAsmService>().Items.Where(o => o.RefCount == 0);
        }

        public static INyasmCode ConvertLine(string line, IServiceProvider provider)
        {
            var findFileService = provider.GetService<IFindUserFileService>();

            // The test trims the line, but Substring(1) drops the first character of the untrimmed
            // line, so ";abc" becomes "abc".
            if (line.Trim().StartsWith(";"))
                return new NyasmComment(line.Substring(1));

            var match = includeStmtRegex.Match(line);

            // The directive text is kept as written, and the quoted name is passed through
            // IFindUserFileService before it goes into the command.
            if (match.Success)
            {
                var cmd = match.Groups["CMD"].Value;
                var file = findFileService.FindUserFile(match.Groups["FILE"].Value);
                var comment = match.Groups["COMMENT"].Value;
                return new NyasmCommand(
                    cmd,
                    new NyasmStringExpression(file));
            }

            return new NyasmRawLine(line);
        }

        /// <summary>
        /// The pattern takes "#include", "includata" or "#includata" in any case, then a quoted
        /// file name and an optional ';' comment; for example #INCLUDE "x.inc" ;c gives CMD
        /// "#INCLUDE" and FILE "x.inc".
        /// </summary>
        private static Regex includeStmtRegex =
            new Regex(@"^(?<CMD>#(include)|#?(includata))[ \t]*\""(?<FILE>[^\""]*)\""[ \t]*(?<COMMENT>;.*)?$",
                      RegexOptions.IgnoreCase);

        #endregion
    }
}
