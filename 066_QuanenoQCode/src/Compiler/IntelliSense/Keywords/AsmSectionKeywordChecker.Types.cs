using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.IntelliSense.Keywords
{
    partial class AsmSectionKeywordChecker
    {
        /// <summary>
        /// The name in front of an asm block is a NAME; the assembler lines are not classified.
        /// </summary>
        public KeywordType GetKeywordType(string keyword)
        {
            return nameRegex.IsMatch(keyword) ? KeywordType.NAME : KeywordType.ID;
        }

        private static readonly Regex nameRegex = new Regex(@"^\s*[a-zA-Z_]\w*\s*\{?$");
    }
}
