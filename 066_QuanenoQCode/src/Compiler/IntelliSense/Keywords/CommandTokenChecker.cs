/*
 * Classifies one step operand by its text. A builtin register name is tried first, then a pin such
 * as "pa.3", then a port such as "PB"; anything else is returned as ID with false. Both patterns
 * ignore case and the register check runs first, so a register name that also fits a pin or port
 * pattern is still reported as a register.
 */
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Builders;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    /// <summary>
    /// Operands of a step: registers, pins and ports.
    /// </summary>
    partial class CommandTokenChecker
    {
        public bool TryCheck(string text, out KeywordType type)
        {
            if (BuiltinRegisterNameChecker.CheckIsRegister(text))
            {
                type = KeywordType.REGISTER;
                return true;
            }
            if (pinRegex.IsMatch(text))
            {
                type = KeywordType.PIN;
                return true;
            }
            if (portRegex.IsMatch(text))
            {
                type = KeywordType.PORT;
                return true;
            }
            type = KeywordType.ID;
            return false;
        }

        /// <summary>
        /// A pin is "p", one letter, a dot and one or more digits: "pa.12" matches, "pa." and "pab"
        /// do not. "pab" is not a port either, because the port pattern allows exactly one letter
        /// after "p".
        /// </summary>
        private static readonly Regex pinRegex = new Regex(@"^p[a-z]\.[0-9]+$", RegexOptions.IgnoreCase);
        private static readonly Regex portRegex = new Regex(@"^p[a-z]$", RegexOptions.IgnoreCase);
    }
}
