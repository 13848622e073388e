using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    /// <summary>
    /// Picks the ASM blocks that are emitted as macros or as extra routines, and converts their
    /// lines to assembler code.
    /// </summary>
    internal static class AsmCodegenHelper
    {
        private static Regex includeStmtRegex =
            new Regex(@"^(?<CMD>#(include)|#?(includata))[ \t]*\""(?<FILE>[^\""]*)\""[ \t]*(?<COMMENT>;.*)?$",
                      RegexOptions.IgnoreCase);

        /// <summary>
        /// Referenced macro-type blocks, skipping any whose name matches an ASM step of a path
        /// named "interrupt", compared case-insensitively; those are written as interrupt
        /// handlers already.
        /// </summary>
        public static IEnumerable<QCodeAsm> GetAsmsAsMacro(IServiceProvider provider)
        {
            var asmService = provider.GetService<IAsmService>();
            var pathService = provider.GetService<IPathService>();
            foreach (var asm in asmService.Items.Where(o => o.RefCount != 0 && o.ExpansionType == ExpansionType.MACRO_TYPE))
            {
                var inInterrupt = pathService.Paths
                    .Where(o => string.Compare("interrupt", o.Name, true) == 0)
                    .SelectMany(o => o.StepsImpl)
                    .Any(o => o.Type == StepType.ASM && string.Compare(asm.Name, o.Name, true) == 0);
                if (inInterrupt)
                    continue;
                yield return asm;
            }
        }

        /// <summary>
        /// Blocks never referenced are the extra routines; the macro list takes only referenced
        /// ones, so the two never overlap.
        /// </summary>
        public static IEnumerable<QCodeAsm> GetExtraAsms(IServiceProvider provider)
        {
            return provider.GetService<IAsmService>().Items.Where(o => o.RefCount == 0);
        }

        /// <summary>
        /// A comment line loses its first character; include lines get their file resolved
        /// through the user file search; anything else passes through unchanged.
        /// </summary>
        public static INyasmCode ConvertLine(string line, IServiceProvider provider)
        {
            if (line.Trim().StartsWith(";"))
                return new NyasmComment(line.Substring(1));

            var match = includeStmtRegex.Match(line);
            if (match.Success)
            {
                var file = provider.GetService<IFindUserFileService>().FindUserFile(match.Groups["FILE"].Value);
                return new NyasmCommand(match.Groups["CMD"].Value, new NyasmStringExpression(file));
            }

            return new NyasmRawLine(line);
        }
    }
}
